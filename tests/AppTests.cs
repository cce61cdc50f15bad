using System;
using System.Linq;
using Game.Characters;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AppTests : EngineTest
{
    [Fact]
    public void Billing_PricesAndAnUnpaidPurchaseShowsThePopup()
    {
        var scene = Scenes.BuildMain();
        Assert.Equal(6, Billing.Prices.Count);

        var purchased = false;
        Billing.Buy(() => purchased = true, "com.callanex.game.boostmind.money.1000");

        Assert.False(purchased);
        Assert.True(Scenes.Get<GameObject>(scene.Popup, "_window").activeSelf);
        Assert.Equal("Sorry", Scenes.Get<UILabel>(scene.Popup, "_title").text);
    }

    [Fact]
    public void Billing_APaidPurchaseIsProcessed()
    {
        UnityPurchasing.PaysForTests = true;
        UnityPurchasing.MetadataForTests["com.callanex.game.boostmind.prem.50"] = new ProductMetadata { localizedPrice = 0.99m, isoCurrencyCode = "USD" };
        var scene = Scenes.BuildMain();
        Assert.Equal("0.99 USD", Billing.Prices["com.callanex.game.boostmind.prem.50"]);

        var purchased = false;
        // With PaysForTests set, InitiatePurchase calls ProcessPurchase at once, so the callback
        // has run before Buy returns and no popup opens.
        Billing.Buy(() => purchased = true, "com.callanex.game.boostmind.prem.50");

        Assert.True(purchased);
        Assert.False(Scenes.Get<GameObject>(scene.Popup, "_window").activeSelf);
    }

    [Fact]
    public void Character_AttachedFromItsPrefabWithTheUsersParts()
    {
        var scene = Scenes.BuildMain();
        // Set before LoadUserCharacter, which reads it for the head; the legs, not set here, come
        // out as body_01.
        UserCharacter.Head = "head_03";

        var body = BodyData.AttachCharacter(scene.CharacterRoot, man: true);
        body.LoadUserCharacter();
        body.PlayAnimation(CharacterAnimation.Happy);
        // One frame step sends Start and Update to the new behaviours before the checks.
        Engine.Step(Frame);

        Assert.Same(body.transform, body.Head.transform.parent);
        Assert.Equal("head_03", body.Head.Name);
        Assert.Same(BodyData.GetAtlasPrefab("head_03", true), body.Head.GetComponentInChildren<UISprite>(true).atlas);
        Assert.Equal("body_01", body.Legs.Name);
        Assert.Equal("Happy", body.GetComponent<Animator>().LastTrigger);
        Assert.Equal("mouth_01", body.GetComponentInChildren<MouthSprite>(false).GetComponent<UISprite>().spriteName);

        // A bust gets no legs, while AttachBody with BodyType.Tors still returns a body.
        Assert.Null(BodyData.AttachBust(scene.CharacterRoot, man: false).Legs);
        Assert.NotNull(BodyData.AttachBody(scene.CharacterRoot, BodyType.Tors, man: false));
    }

    [Fact]
    public void Mood_StartsFromDaysAwayUpdatesAndStepsUp()
    {
        // Five days away starts at Verydepressed; each later call moves the mood one step up, to
        // Depressed and then Stay.
        User.LastLaunch.value = DateTime.Now.AddDays(-5);
        BodyData.StartCharacterAnimationState();
        Assert.Equal(CharacterAnimation.Verydepressed, UserCharacter.Emotion);

        BodyData.UpdateCharacterAnimationState();
        Assert.Equal(CharacterAnimation.Depressed, UserCharacter.Emotion);

        BodyData.CharacterEmotionUp();
        Assert.Equal(CharacterAnimation.Stay, UserCharacter.Emotion);
    }

    [Fact]
    public void Mood_Rules()
    {
        // Two days away
        User.LastLaunch.value = DateTime.Now.AddDays(-2);
        BodyData.StartCharacterAnimationState();
        Assert.Equal(CharacterAnimation.Depressed, UserCharacter.Emotion);

        // An expired boost steps down one mood
        User.LastLaunch.value = DateTime.Now;
        // An Exultancy boost that ran out an hour ago drops to Happy, and the boost date is moved
        // into the future.
        UserCharacter.Emotion = CharacterAnimation.Exultancy;
        UserCharacter.EmotionBoostDate.value = DateTime.Now.AddHours(-1);
        BodyData.StartCharacterAnimationState();
        Assert.Equal(CharacterAnimation.Happy, UserCharacter.Emotion);
        Assert.True(UserCharacter.EmotionBoostDate.value > DateTime.Now);

        // PQ up by 0.1 or more from none
        UserCharacter.Emotion = CharacterAnimation.Stay;
        GamesSystem.SetResult("Game_1_2_2_9", 0.5f);
        BodyData.UpdateCharacterAnimationState();
        Assert.Equal(CharacterAnimation.Exultancy, UserCharacter.Emotion);

        // PQ up by 0.05 or more
        UserCharacter.Emotion = CharacterAnimation.Stay;
        // 0.57 after 0.5 on the same game is a rise of 0.07, at least 0.05 but under 0.1, so the
        // mood becomes Happy rather than Exultancy.
        GamesSystem.SetResult("Game_1_2_2_9", 0.57f);
        BodyData.UpdateCharacterAnimationState();
        Assert.Equal(CharacterAnimation.Happy, UserCharacter.Emotion);

        // PQ up by less
        UserCharacter.Emotion = CharacterAnimation.Stay;
        GamesSystem.SetResult("Game_1_2_2_7", 0.57f);
        BodyData.UpdateCharacterAnimationState();
        Assert.Equal(CharacterAnimation.Stay, UserCharacter.Emotion);
    }

    [Fact]
    public void Music_LoweredOnEnableAndRestoredOnDisable()
    {
        var scene = Scenes.BuildMain();

        // Waiting FadeTime plus 0.1 seconds lets each fade finish, and the exact Assert.Equal
        // holds because Fade sets the target volume itself once t reaches fadeTime.
        scene.Music.SetActive(true);
        Frames(PlaylistVolume.FadeTime + 0.1f);
        Assert.Equal(0.2f, scene.MainPlaylist.PlaylistVolume);
        Assert.Equal(0.5f, scene.MiddlePlaylist.PlaylistVolume);

        // Deactivating the music fades both playlists back to full volume, 1.0, over another full
        // fade time.
        scene.Music.SetActive(false);
        Frames(PlaylistVolume.FadeTime + 0.1f);
        Assert.Equal(1.0f, scene.MainPlaylist.PlaylistVolume);
        Assert.Equal(1.0f, scene.MiddlePlaylist.PlaylistVolume);
    }
}
