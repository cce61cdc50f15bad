/*
 * Component on a character prefab that dresses its optional head, torso and legs parts from names
 * and triggers Animator states. LoadUserCharacter applies the saved UserCharacter choices. Each
 * part is skipped if it is not assigned.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Game.Characters
{
	public class CharacterBody : MonoBehaviour
	{
		public bool IsMan;

		public BodyPart Head;
		public BodyPart Tors;
		public BodyPart Legs;

		[SerializeField]
		private GameObject _headRoot;

		private Animator anim;

		private void Awake()
		{
			// Stays null when the prefab has no Animator, and PlayAnimation then does nothing.
			anim = GetComponent<Animator>();
		}

		public void LoadTors(string name)
		{
			if (Tors != null)
			{
				Tors.Set(name, IsMan);
			}
		}

		public void LoadLegs(string name)
		{
			if (Legs != null)
			{
				Legs.Set(name, IsMan);
			}
		}

		public void LoadHead(string name)
		{
			if (Head != null)
			{
				Head.Set(name, IsMan);
			}
		}

		public void LoadUserCharacter()
		{
			LoadTors(UserCharacter.Tors);
			LoadLegs(UserCharacter.Legs);
			LoadHead(UserCharacter.Head);
		}

		public void PlayAnimation(CharacterAnimation animation)
		{
			if (anim != null)
			{
				// The trigger name is the enum member's name, so the Animator needs triggers named
				// exactly like the CharacterAnimation members.
				anim.SetTrigger(animation.ToString());
			}
		}
	}
}
