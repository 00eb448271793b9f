/*
 * Serializable data for a sprite packer. SPSpriteInfo pairs a source asset with its packed sprite
 * and sorts by name, and SPAction records an add or remove of a resource.
 */
using UnityEngine;
using System;


namespace SimpleSpritePacker
{
    [System.Serializable]
	public class SPSpriteInfo : System.IComparable<SPSpriteInfo>
	{

        public UnityEngine.Object source;
		public Sprite targetSprite;


		public string name
		{
			get
			{
				// The packed sprite's name takes priority; the result is an empty string when
				// neither object is set.
				if (targetSprite != null)
				{
					return targetSprite.name;
				}
				else if (source != null)
				{
					return source.name;
				}
				return string.Empty;
			}
		}



		public Vector2 sizeForComparison
		{
			get
			{
				// A source of any other type gives zero and does not fall back to targetSprite.
				if (source != null)
				{
					if (source is Texture2D)
					{
						return new Vector2((source as Texture2D).width, (source as Texture2D).height);
					}
					else if (source is Sprite)
					{
						Rect r = (source as Sprite).rect;
						return r.size;
					}
				}
				else if (targetSprite != null)
				{
					return targetSprite.rect.size;
				}
				return Vector2.zero;
			}
		}



		public int CompareTo(SPSpriteInfo other)
		{
			// Orders by the name property using string.CompareTo, which is culture-sensitive.
			return name.CompareTo(other.name);
		}

	}




    [System.Serializable]
	public class SPAction
	{

		public enum ActionType
		{
			Sprite_Add,
			Sprite_Remove
		}

		public ActionType actionType;
		public UnityEngine.Object resource;
		public SPSpriteInfo spriteInfo;

	}



}
