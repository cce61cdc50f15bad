/*
 * Drives three puzzle games and the shared session and config code through the engine, asserting
 * on level, item counts and the play panel's thumb widgets. Start builds a game by number and
 * steps one frame, and tests read items and labels only after that step. Taps go straight to the
 * gameboard panel's ChooseItemExecute, and Frames or FramesUntil then advance engine time so timed
 * feedback and the session timer can run. Child widgets are read by field name through Scenes.Get.
 */
using System;
using System.Linq;
using Cyrivo;
using UnityEngine;
using Xunit;
using G7 = Games.Game_1_2_2_7;
using G8 = Games.Game_1_2_2_8;
using G9 = Games.Game_1_2_2_9;

public class GameTests : EngineTest
{
    /// <summary>
    /// Reads the text of the item's "_label" UILabel, which tests compare with the number shown on
    /// the play panel.
    /// </summary>
    static string Label(UIItem item) => Scenes.Get<UILabel>(item, "_label").text;

    /// <summary>
    /// Uses activeSelf, so it reports the thumb's own active flag even if a parent is hidden.
    /// </summary>
    static bool Thumb(GamePanel playPanel, string thumb) => Scenes.Get<UIWidget>(playPanel, thumb).gameObject.activeSelf;

    static T Start<T>(int number) where T : Cyrivo.Game
    {
        var game = (T)Scenes.BuildGame(number);
        Engine.Step(Frame);
        return game;
    }

    static UIItem Answer(Cyrivo.Game game, G8.ItemDirection direction)
    {
        // The false argument skips inactive objects, so only visible answers are searched; Single
        // throws unless exactly one is named "Answer " plus the Scenes.Directions entry at the
        // enum's index.
        return game.Canvas.GetComponentsInChildren<UIItem>(false).Single(i => i.gameObject.name == "Answer " + Scenes.Directions[(int)direction]);
    }

    [Fact]
    public void Game7_TappingTheShownNumberStartsTheNextStage()
    {
        var game = Start<G7.GameController>(7);
        var number = Scenes.Get<UILabel>(game.Canvas.GetPanel<G7.PlayPanel>(), "_numberLabel").text;
        Assert.Equal(9, game.Items.Count);

        // Single also checks that exactly one item on the board carries the shown number.
        game.Canvas.GetPanel<G7.GameboardPanel>().ChooseItemExecute(game.Items.Single(i => Label(i) == number));
        // Without these 0.6 seconds of frames the move to stage 2, with its grid of 12 items,
        // would not have happened yet.
        Frames(0.6f);

        Assert.Equal(2, game.Level);
        Assert.Equal(12, game.Items.Count);
        Assert.All(game.Items, i => Assert.True(i.gameObject.activeInHierarchy));
    }

    [Fact]
    public void Game7_WrongNumberShowsTheFailedThumbThenANewGrid()
    {
        var game = Start<G7.GameController>(7);
        var playPanel = game.Canvas.GetPanel<G7.PlayPanel>();
        var number = Scenes.Get<UILabel>(playPanel, "_numberLabel").text;

        game.Canvas.GetPanel<G7.GameboardPanel>().ChooseItemExecute(game.Items.First(i => Label(i) != number));
        // Waits for the failed thumb to appear and then to vanish, with the level still 1, before
        // the grid is checked.
        FramesUntil(() => Thumb(playPanel, "_failedThumb"));

        Assert.Equal(1, game.Level);
        FramesUntil(() => !Thumb(playPanel, "_failedThumb"));
        Assert.All(game.Items, i => Assert.True(i.gameObject.activeInHierarchy));
    }

    [Fact]
    public void Game8_NamingTheCentreDirectionBuildsANewFigure()
    {
        var game = Start<G8.GameController>(8);
        Assert.NotEmpty(game.Items);

        game.Canvas.GetPanel<G8.GameboardPanel>().ChooseItemExecute(Answer(game, game.CenterDirection));

        // No frames were stepped after the tap, so a correct answer raises the level at once.
        Assert.Equal(2, game.Level);
        // The new figure must have an active item at the local origin.
        Assert.Contains(game.Items, i => i.transform.localPosition.x == 0.0f && i.transform.localPosition.y == 0.0f && i.gameObject.activeSelf);
        Assert.False(Thumb(game.Canvas.GetPanel<G8.PlayPanel>(), "_successThumb"));
    }

    [Fact]
    public void Game8_WrongDirectionShowsTheFailedThumbThenTheNextStage()
    {
        var game = Start<G8.GameController>(8);
        var playPanel = game.Canvas.GetPanel<G8.PlayPanel>();

        // Adding one modulo 4 always picks a different direction and wraps, so a centre of 3 gives
        // 0.
        game.Canvas.GetPanel<G8.GameboardPanel>().ChooseItemExecute(Answer(game, (G8.ItemDirection)(((int)game.CenterDirection + 1) % 4)));

        Assert.True(Thumb(playPanel, "_failedThumb"));
        Assert.Equal(1, game.Level);
        FramesUntil(() => !Thumb(playPanel, "_failedThumb"));
        Assert.NotEmpty(game.Items);
    }

    [Fact]
    public void Game8_AnUnansweredPassKeepsTheCentreDirection()
    {
        var game = Start<G8.GameController>(8);
        var direction = game.CenterDirection;

        for (var pass = 0; pass < 3; pass++)
        {
            // Each pass waits the stage's Speed plus half a second, so at least one full display
            // period ends unanswered; the direction and level must still be unchanged afterwards.
            Frames(game.StageConfig.Speed + 0.5f);
            Assert.Equal(direction, game.CenterDirection);
        }
        Assert.Equal(1, game.Level);
    }

    [Fact]
    public void Game9_TappingFromLargestToSmallestClearsTheBoardAndBringsANewOne()
    {
        var game = Start<G9.GameController>(9);
        var board = game.Canvas.GetPanel<G9.GameboardPanel>();
        Assert.Equal(20, game.Items.Count);

        for (var i = 0; i < 20; i++)
        {
            // The test treats the last item as the largest, and each correct tap raises the level
            // by one, so twenty taps take it from 1 to 21 and clearing the board brings a fresh
            // board of 20.
            board.ChooseItemExecute(game.Items[game.Items.Count - 1]);
        }
        Assert.Equal(20, game.Items.Count);
        Assert.Equal(21, game.Level);

        board.ChooseItemExecute(game.Items[game.Items.Count - 1]);
        Assert.Equal(22, game.Level);
    }

    [Fact]
    public void Game9_WrongOrderShowsTheFailedThumbThenAFreshBoard()
    {
        var game = Start<G9.GameController>(9);
        var playPanel = game.Canvas.GetPanel<G9.PlayPanel>();

        // Items[0] is tapped first, which breaks the largest-to-smallest order.
        game.Canvas.GetPanel<G9.GameboardPanel>().ChooseItemExecute(game.Items[0]);

        Assert.True(Thumb(playPanel, "_failedThumb"));
        Assert.Equal(1, game.Level);
        FramesUntil(() => !Thumb(playPanel, "_failedThumb"));
        Assert.Equal(20, game.Items.Count);
    }

    [Fact]
    public void Game9_ACorrectTapAfterTheTimeEndsTheSession()
    {
        var game = Start<G9.GameController>(9);
        // 61 seconds of frames runs past the session timer before the correct tap.
        Frames(61.0f);

        game.Canvas.GetPanel<G9.GameboardPanel>().ChooseItemExecute(game.Items[game.Items.Count - 1]);

        Assert.True(Thumb(game.Canvas.GetPanel<G9.PlayPanel>(), "_successThumb"));
        FramesUntil(() => !game.StateMachine.IsStarted);
    }

    [Fact]
    public void Session_EndsOnTheFirstAnswerAfterTheTimeAndHandsItsResultToGamesSystem()
    {
        var game = Start<G8.GameController>(8);
        Assert.Equal(5, game.Config.Stages.Length);
        // PlayerPrefs were cleared in the base constructor, so no result exists yet and the
        // average reads -1.
        Assert.Equal(-1.0f, GamesSystem.GetTotalAveragePQ());

        Frames(61.0f);
        Assert.True(game.IsTimerOver);
        // The timer is over, but the session stays started until an answer arrives.
        Assert.True(game.StateMachine.IsStarted);

        game.Canvas.GetPanel<G8.GameboardPanel>().ChooseItemExecute(Answer(game, game.CenterDirection));
        FramesUntil(() => !game.StateMachine.IsStarted);

        // One finished session gives an average of 1.0, while the previous average stays -1.
        Assert.Equal(1.0f, GamesSystem.GetTotalAveragePQ());
        Assert.Equal(-1.0f, GamesSystem.GetPreviousTotalAveragePQ());
    }

    [Fact]
    public void Config_ACellThatDoesNotParseIsNamed()
    {
        var time = Assert.Throws<FormatException>(() => new G9.GameConfig().Load("Time,sixty\n"));
        // The cell is named in spreadsheet style: "sixty" is the second field of row 1, so B1.
        Assert.Contains("cell=B1", time.Message);

        var stage = Assert.Throws<FormatException>(() => new G7.GameConfig().Load("Time,60\n\n\n\n1,,,3,x,0\n"));
        // Empty lines still count as rows, so "x" in the fifth field of the fifth line is E5.
        Assert.Contains("cell=E5", stage.Message);
    }
}
