/*
 * Stores a body part's atlas name and points every serialized sprite at the atlas that BodyData
 * loads for that name and sex. All sprites of the part then switch together.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Game.Characters
{
	public class BodyPart : MonoBehaviour
	{
		[SerializeField]
		private UISprite[] Sprites;
		private UIAtlas Atlas;

		public string Name;

		public void Set(string name, bool man)
		{
			Name = name;
			Atlas = BodyData.GetAtlasPrefab(name, man);
			for (int i = 0; i < Sprites.Length; i++)
			{
				Sprites[i].atlas = Atlas;
			}
		}
	}
}
