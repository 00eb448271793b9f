/*
 * Checks that the effect components rotate, orbit, restart and remove their objects over simulated
 * time, and that sprite info picks its name and size and sorts. Both tests call Boot first, then
 * drive the engine with Run("wait …") and assert on the scene between steps. The effect test keeps
 * a running clock across its waits, so each expected value depends on the total time elapsed.
 */
using System.Collections.Generic;
using SimpleSpritePacker;
using UnityEngine;
using Xunit;
using static Harness;

public class PartsTests
{
	[Fact]
	public void EffectComponentsRotateRestartAndDestroyTheirObjects()
	{
		Boot();
		GameObject shot = new GameObject("shot"), hide = new GameObject("hide"), spin = new GameObject("spin"), spin2 = new GameObject("spin2"),
			parent = new GameObject("parent"), child = new GameObject("child"), fix = new GameObject("fix"), cam = new GameObject("cam"), center = new GameObject("center");
		shot.AddComponent<ParticleSystem>().Play();
		shot.AddComponent<CFX_AutoDestructShuriken>();
		hide.AddComponent<ParticleSystem>().Play();
		hide.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		spin.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 90);
		spin2.AddComponent<CFX2_AutoRotate>();
		child.transform.parent = parent.transform;
		parent.AddComponent<CFX_AutodestructWhenNoChildren>();
		ParticleSystem ps = new GameObject("ps").AddComponent<ParticleSystem>();
		ps.transform.parent = fix.transform;
		fix.AddComponent<CFX_ShurikenThreadFix>();
		Assert.False(ps.enableEmission);
		cam.transform.position = new Vector3(5, 0, 0);
		CFX_Demo_RotateCamera rc = cam.AddComponent<CFX_Demo_RotateCamera>();
		rc.rotationCenter = center.transform;
		Run("wait 0.6");
		// At 0.6 s nothing has expired yet: the playing systems still exist, the deactivate-only
		// one is still active, and the parent still has its child.
		Assert.True(shot && hide.activeSelf && parent);
		Assert.True(ps.enableEmission && ps.isPlaying);
		Run("wait 0.4");
		// By now 1.0 s has passed, so a rotation of 90 degrees per second on z gives 90.
		// CFX2_AutoRotate is left at its defaults and is expected to reach 40 about y.
		Assert.Equal(90, spin.transform.rotation.eulerAngles.z, 0);
		Assert.Equal(40, spin2.transform.rotation.eulerAngles.y, 0);
		// The camera starts 5 units along x from a center at the origin and is expected to have
		// orbited 30 degrees, so x = 5·cos 30° ≈ 4.33, checked to two decimals.
		Assert.Equal(5 * Mathf.Cos(30 * Mathf.Deg2Rad), cam.transform.position.x, 2);
		Object.Destroy(child);
		Run("wait 0.6");
		Assert.False(shot || hide.activeSelf || parent);
		Assert.True(hide);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void SpriteInfoNamesSizesAndOrder()
	{
		Boot();
		Texture2D big = new Texture2D(64, 32) { name = "b" }, small = new Texture2D(16, 8) { name = "a" };
		Sprite sb = Sprite.Create(big, new Rect(0, 0, 20, 10), Vector2.zero), sa = Sprite.Create(small, new Rect(0, 0, 16, 8), Vector2.zero);
		SPSpriteInfo both = new SPSpriteInfo { source = big, targetSprite = sa }, sprite = new SPSpriteInfo { source = sb }, target = new SPSpriteInfo { targetSprite = sb }, none = new SPSpriteInfo();
		// The name comes from targetSprite when it is set ("a"), otherwise from source ("b"), and
		// is empty when neither is set.
		Assert.Equal(new[] { "a", "b", "b", "" }, new[] { both.name, sprite.name, target.name, none.name });
		// Size comes from source when it is set (the whole 64x32 texture), else from the sprite's
		// 20x10 rect, else zero.
		Assert.Equal(new[] { new Vector2(64, 32), new Vector2(20, 10), new Vector2(20, 10), Vector2.zero },
			new[] { both.sizeForComparison, sprite.sizeForComparison, target.sizeForComparison, none.sizeForComparison });
		List<SPSpriteInfo> list = new List<SPSpriteInfo> { sprite, both, none };
		// The expected order none, both, sprite is "", "a", "b", so sorting is by name and not by
		// size; sprite and target share the name "b" and compare equal.
		list.Sort();
		Assert.Equal(new[] { none, both, sprite }, list);
		Assert.Equal(0, sprite.CompareTo(target));
	}
}
