/*
 * Loads and attaches character resources and runs the character's emotion state machine. Prefabs
 * and atlases are loaded by building paths under Characters/ with a man/ or girl/ subfolder, then
 * instantiated under a parent with NGUITools.AddChild. The three emotion methods read and write
 * the shared UserCharacter.Emotion and its EmotionBoostDate. They use the days since the last
 * launch and the change in average PQ to move the emotion between Verydepressed, Depressed, Stay,
 * Happy and Exultancy.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Characters
{
    public static class BodyData
    {
        private const string path = "Characters/";
        private const string atlasPath = "Characters/";
        /// <summary>
        /// The head names share the naming form that PlayerData.Apply uses as the default avatar
        /// head, head_01.
        /// </summary>
        public static string[] Heads =
        {
            "head_01",
            "head_02",
            "head_03",
            "head_04",
            "head_05",
            "head_06",
            "head_07",
            "head_08",
            "head_09",
        };

        public static string[] Body =
        {
            "body_01",
            "body_02",
            "body_03",
            "body_04",
            "body_05",
            "body_06",
            "body_07",
            "body_08",
            "body_09",
        };

        public static UIAtlas GetAtlasPrefab(string name, bool man)
        {
            // The atlas path is Characters/man/<name> or Characters/girl/<name>.
            return ResolutionSwitchController.LoadAtlas(atlasPath + (man ? "man/" : "girl/") + name, true);
        }

        public static GameObject GetBodyPrefab(BodyType type, bool man)
        {
            // The BodyType member's name is the prefab file name, so renaming an enum member
            // breaks the load.
            return Resources.Load(path + (man? "man/" : "girl/") + type, typeof(GameObject)) as GameObject;
        }

        public static GameObject GetCharacterPrefab(bool man)
        {
            // There is no trailing slash here, so the whole-character prefab lies at
            // Characters/man or Characters/girl, beside the per-sex folders.
            return Resources.Load(path + (man ? "man" : "girl"), typeof(GameObject)) as GameObject;
        }

        public static GameObject GetBustPrefab(bool man)
        {
            return Resources.Load(path + (man ? "man/" : "girl/") + "Bust", typeof(GameObject)) as GameObject;
        }
        public static BodyPart AttachBody(GameObject parent, BodyType type, bool man)
        {
            GameObject prefab = GetBodyPrefab(type, man);
            // Instantiates the prefab as a child of parent and returns its BodyPart. GetComponent
            // returns null if the prefab lacks that component.
            return NGUITools.AddChild(parent, prefab).GetComponent<BodyPart>();
        }

        public static CharacterBody AttachCharacter(GameObject parent, bool man)
        {
            GameObject prefab = GetCharacterPrefab(man);
            return NGUITools.AddChild(parent, prefab).GetComponent<CharacterBody>();
        }

        public static CharacterBody AttachBust(GameObject parent, bool man)
        {
            GameObject prefab = GetBustPrefab(man);
            return NGUITools.AddChild(parent, prefab).GetComponent<CharacterBody>();
        }

        public static void StartCharacterAnimationState()
        {
			// The launch-gap checks run first and end the method. For example, 5 days away sets
			// Verydepressed and returns. After 2 or 3 days, a character already Verydepressed
			// stays so, and any other mood becomes Depressed.
			if (User.DaysLastLaunch >= 4)
			{
				UserCharacter.Emotion = CharacterAnimation.Verydepressed;
			}
			if (UserCharacter.Emotion == CharacterAnimation.Verydepressed)
			{
				return;
			}

			if (User.DaysLastLaunch >= 2)
			{
				UserCharacter.Emotion = CharacterAnimation.Depressed;
			}
			if (UserCharacter.Emotion == CharacterAnimation.Depressed)
			{
				return;
			}

			// The boost only decays after its date has passed. The Happy check comes before the
			// Exultancy check, so Exultancy drops just one step to Happy per call and gets a fresh
			// 30-hour boost.
			if (UserCharacter.EmotionBoostDate.value < DateTime.Now)
			{
				if (UserCharacter.Emotion == CharacterAnimation.Happy)
				{
					UserCharacter.Emotion = CharacterAnimation.Stay;
				}
				if (UserCharacter.Emotion == CharacterAnimation.Exultancy)
				{
					UserCharacter.Emotion = CharacterAnimation.Happy;
					UserCharacter.EmotionBoostDate.value = DateTime.Now.AddHours(30);
				}
			}
        }

        public static void UpdateCharacterAnimationState()
        {
			// First lifts a low mood by one step, from Verydepressed to Depressed or from
			// Depressed to Stay, before the PQ comparison runs.
			switch (UserCharacter.Emotion)
			{
				case CharacterAnimation.Verydepressed:
					UserCharacter.Emotion = CharacterAnimation.Depressed;
					break;
				case CharacterAnimation.Depressed:
					UserCharacter.Emotion = CharacterAnimation.Stay;
					break;
			}

            float pg = GamesSystem.GetTotalAveragePQ();
            float ypg = GamesSystem.GetPreviousTotalAveragePQ();
			Debug.Log("PG: " + pg + " YPG: " + ypg);
            // A value of -1 means no score. A missing previous average counts as 0, so any first
            // average of 0.1 or more yields Exultancy.
            if (ypg == -1)
            {
                ypg = 0;
            }

			// Without a current average the method stops after the one-step lift above.
			if (pg == -1)
			{
				return;
			}

            // A gain of at least 0.1 sets Exultancy and starts a 24-hour boost. An existing
            // Exultancy keeps its current boost date.
            if (pg - ypg >= 0.1)
            {
                if (UserCharacter.Emotion != CharacterAnimation.Exultancy)
                {
                    UserCharacter.Emotion = CharacterAnimation.Exultancy;
                    UserCharacter.EmotionBoostDate.value = DateTime.Now.AddHours(24);
                }
            }
            
            if (UserCharacter.Emotion == CharacterAnimation.Exultancy)
                return;

            // A gain from 0.05 up to just under 0.1 sets Happy. For example, 0.62 against 0.55
            // gives 0.07, which sets Happy with a 24-hour boost.
            if (pg - ypg >= 0.05)
            {
                if (UserCharacter.Emotion != CharacterAnimation.Happy)
                {
                    UserCharacter.Emotion = CharacterAnimation.Happy;
                    UserCharacter.EmotionBoostDate.value = DateTime.Now.AddHours(24);
                }
            }
        }

        public static void CharacterEmotionUp()
        {
            // Raises the mood exactly one step. Reaching Happy or Exultancy starts a 24-hour
            // boost, and at Exultancy the only change is that the boost is renewed.
            switch (UserCharacter.Emotion)
            {
                case CharacterAnimation.Verydepressed:
                    UserCharacter.Emotion = CharacterAnimation.Depressed;
                    break;
                case CharacterAnimation.Depressed:
                    UserCharacter.Emotion = CharacterAnimation.Stay;
                    break;
                case CharacterAnimation.Stay:
                    UserCharacter.Emotion = CharacterAnimation.Happy;
                    UserCharacter.EmotionBoostDate.value = DateTime.Now.AddHours(24);
                    break;
                case CharacterAnimation.Happy:
                    UserCharacter.Emotion = CharacterAnimation.Exultancy;
                    UserCharacter.EmotionBoostDate.value = DateTime.Now.AddHours(24);
                    break;
                case CharacterAnimation.Exultancy:
                    UserCharacter.EmotionBoostDate.value = DateTime.Now.AddHours(24);
                    break;
            }
        }
    }
}
