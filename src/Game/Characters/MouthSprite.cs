/*
 * Each frame, also in edit mode, copies SpritePrefix into the sibling UISprite's spriteName and
 * can resize the sprite to pixel-perfect size.
 */
using UnityEngine;

namespace Game.Characters
{
	[ExecuteInEditMode]
	public class MouthSprite : MonoBehaviour
	{
		private UISprite mSprite;
		public string SpritePrefix;

		public bool Mouth1;
		public bool Mouth2;
		public bool Mouth3;
		public bool Mouth4;
		public bool Mouth5;
		public bool Mouth6;

		public bool MakePixelPerfect = true;

		public void Update()
		{
			if (!enabled)
				return;

			// The sprite is looked up lazily and cached, so the component works once a UISprite is
			// added, even in the editor.
			if (mSprite == null)
			{
				mSprite = GetComponent<UISprite>();
				if (mSprite == null)
					return;
			}

			mSprite.spriteName = this.SpritePrefix;
			if (MakePixelPerfect)
			{
				mSprite.MakePixelPerfect();
			}
		}
	}

	public class MouthState
	{
	}
}
