// Stand-in for the FingerGestures input package: its events, and the host's tap, swipe and drag.
using UnityEngine;

public class Finger
{
	public int Index;
	public Vector2 Position, DeltaPosition;
	public override string ToString() => "Finger" + Index;
}
public class FingerEvent
{
	public GameObject Selection;
	public Finger Finger;
}
public class FingerDownEvent : FingerEvent { }
public class FingerUpEvent : FingerEvent { }
public class FingerMotionEvent : FingerEvent { }
public class SwipeGesture
{
	public FingerGestures.SwipeDirection Direction;
	public Vector2 Position;
}

public static class FingerGestures
{
	public enum SwipeDirection { Right = 1, Left = 2, Up = 4, Down = 8 }

	// the active scene object of that name with an enabled Collider2D, else null
	static GameObject Hit(string name)
	{
		foreach (var c in Object.FindObjectsOfType<Collider2D>())
			if (c.enabled && c.gameObject.name == name) return c.gameObject;
		return null;
	}
	static Finger At(float x, float y, float dx = 0) => new Finger { Position = new Vector2(x, y), DeltaPosition = new Vector2(dx, 0) };

	public static void Tap(string name)
	{
		// The selection is picked by object name, where FingerGestures raycasts at the finger.
		// With no enabled match or no main camera, the finger sits at the centre of the screen.
		var g = Hit(name);
		var cam = Camera.main;
		Vector2 p = g != null && cam != null ? (Vector2)cam.WorldToScreenPoint(g.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
		var f = At(p.x, p.y);
		Engine.Send("OnFingerDown", new FingerDownEvent { Selection = g, Finger = f });
		Engine.Send("OnFingerUp", new FingerUpEvent { Selection = g, Finger = f });
	}
	public static void Swipe(SwipeDirection dir)
	{
		var p = new Vector2(384, 300);
		Engine.Send("OnFingerDown", new FingerDownEvent { Finger = At(384, 300) });
		Engine.Send("OnSwipe", new SwipeGesture { Direction = dir, Position = p });
		Engine.Send("OnFingerUp", new FingerUpEvent { Finger = At(384, 300) });
	}
	public static void Drag(float dx)
	{
		Engine.Send("OnFingerDown", new FingerDownEvent { Finger = At(384, 300) });
		for (int i = 1; i <= 10; i++) Engine.Send("OnFingerMove", new FingerMotionEvent { Finger = At(384 + dx / 10 * i, 300, dx / 10) });
		Engine.Send("OnFingerUp", new FingerUpEvent { Finger = At(384 + dx, 300) });
	}
}
