// The start: a console host that plays the engine's part. It loads the scenes, runs the frames, delivers the
// typed commands as taps and calls, and prints what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using Game.Characters;
using Game.Remote;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1.0f / 30.0f;

    static MainScene _main;
    static Cyrivo.Game _game;
    static CharacterBody _character;
    static NewsList _news;

    public static void Main(string[] args)
    {
        if (args.Length > 0) HttpRequestMaster.ServerAddress = args[0];
        _main = Scenes.BuildMain();
        Console.WriteLine("Commands: play 7|8|9, tap LABEL, wait SECONDS, buy PRODUCT, prices, login UID, save NAME, score N, news, read ID, character man|girl, emotion start|update|up, music on|off, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            if (!Run(words[0], words.Length > 1 ? words[1] : string.Empty))
            {
                Console.WriteLine("Unknown command: " + line.Trim());
                continue;
            }
            Show();
        }
    }

    static void Frames(float seconds)
    {
        for (var t = 0.0f; t < seconds; t += FrameTime)
        {
            Engine.Step(FrameTime);
        }
    }

    static bool Run(string command, string argument)
    {
        switch (command)
        {
            case "play" when argument == "7" || argument == "8" || argument == "9":
                if (_game != null) _game.transform.parent.gameObject.SetActive(false);
                _game = Scenes.BuildGame(int.Parse(argument));
                Frames(FrameTime);
                return true;
            case "tap" when _game != null:
                Tap(argument);
                return true;
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                Frames(seconds);
                return true;
            case "buy" when argument.Length > 0:
                var key = Billing.Prices.Keys.FirstOrDefault(k => k.EndsWith(argument));
                if (key == null) Console.WriteLine("No product " + argument);
                else Billing.Buy(() => Console.WriteLine("Purchased " + key), key);
                return true;
            case "prices":
                foreach (var price in Billing.Prices) Console.WriteLine(price.Key + ": " + price.Value);
                return true;
            case "login" when argument.Length > 0:
                Server.GetPlayerData(argument, data =>
                {
                    User.data = data;
                    Console.WriteLine("Signed in: sid " + User.SID.value + ", league: " + string.Join(", ", data.top_league1.Select(u => u.name + " " + u.score)));
                });
                return true;
            case "save":
                User.Name.value = argument;
                User.data.sid = User.SID.value;
                User.data.name = argument;
                Server.SetPlayerData(User.data, token => Console.WriteLine("Saved: sid " + token.sid));
                return true;
            case "score" when int.TryParse(argument, out var score):
                if (User.SID.value == 0) Console.WriteLine("Not signed in: nothing sent");
                Server.SubmitScore(User.SID.value, score, t => Console.WriteLine("Tournament: place " + t.user_place + " of " + t.total_users
                    + ", best " + t.score + ", attempts " + t.attempts + ", winner " + t.winner.name + ", top: "
                    + string.Join(", ", t.top_tournament.Select(u => u.name + " " + u.score))));
                return true;
            case "news":
                Server.GetNews(1, 1, NewsLanguage.English, list =>
                {
                    _news = list;
                    foreach (var n in list.News) Console.WriteLine(n.id + (n.IsComplete ? " (read) " : " (new) ") + n.caption + ": " + n.text);
                });
                return true;
            case "read" when int.TryParse(argument, out var id):
                var news = _news?.News.FirstOrDefault(n => n.id == id);
                if (news == null) Console.WriteLine("No news " + id);
                else news.Complete();
                return true;
            case "character" when argument == "man" || argument == "girl":
                if (_character != null) _character.gameObject.SetActive(false);
                _character = BodyData.AttachCharacter(_main.CharacterRoot, argument == "man");
                _character.LoadUserCharacter();
                _character.PlayAnimation(UserCharacter.Emotion);
                Frames(FrameTime);
                return true;
            case "emotion" when argument == "start" || argument == "update" || argument == "up":
                if (argument == "start") BodyData.StartCharacterAnimationState();
                if (argument == "update") BodyData.UpdateCharacterAnimationState();
                if (argument == "up") BodyData.CharacterEmotionUp();
                _character?.PlayAnimation(UserCharacter.Emotion);
                Console.WriteLine("Emotion: " + UserCharacter.Emotion + ", boost until " + UserCharacter.EmotionBoostDate.value);
                return true;
            case "music" when argument == "on" || argument == "off":
                _main.Music.SetActive(argument == "on");
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Delivers a tap on the item labelled so, or on 1_2_2_8's answer button of that direction.
    /// </summary>
    static void Tap(string label)
    {
        UIItem item = _game switch
        {
            Games.Game_1_2_2_7.GameController g => g.Items.FirstOrDefault(i => i.gameObject.activeInHierarchy && Label(i) == label),
            Games.Game_1_2_2_9.GameController g => g.Items.FirstOrDefault(i => i.gameObject.activeInHierarchy && Label(i) == label),
            _ => _game.Canvas.GetComponentsInChildren<UIItem>(false).FirstOrDefault(i => i.gameObject.name == "Answer " + label),
        };
        if (item == null)
        {
            Console.WriteLine("No item " + label + " to tap");
            return;
        }
        var board = _game.Canvas.GetComponentsInChildren<GamePanel>(true).First(p => p.gameObject.name == "GameboardPanel");
        board.GetType().GetMethod("ChooseItemExecute").Invoke(board, new object[] { item });
    }

    static string Label(UIItem item) => Scenes.Get<UILabel>(item, "_label").text;

    static string ColorName(Color color) => Scenes.ColorNames[Array.IndexOf(Scenes.Palette, color)];

    static void Show()
    {
        if (_game != null && _game.StateMachine != null) ShowGame();
        var window = Scenes.Get<GameObject>(_main.Popup, "_window");
        if (window.activeSelf)
        {
            Console.WriteLine("Popup: " + Scenes.Get<UILabel>(_main.Popup, "_title").text + " - " + Scenes.Get<UILabel>(_main.Popup, "_text").text);
        }
        if (_character != null)
        {
            Console.WriteLine("Character: head " + _character.Head.Name + ", tors " + _character.Tors.Name + ", legs " + _character.Legs.Name
                + ", animation " + _character.GetComponent<Animator>().LastTrigger
                + ", mouth " + _character.GetComponentInChildren<MouthSprite>(false).GetComponent<UISprite>().spriteName);
        }
        Console.WriteLine("Music: main " + _main.MainPlaylist.PlaylistVolume.ToString("0.00") + ", middle " + _main.MiddlePlaylist.PlaylistVolume.ToString("0.00"));
    }

    static void ShowGame()
    {
        if (!_game.StateMachine.IsStarted)
        {
            Console.WriteLine(_game.GameName + ": session over at level " + _game.Level + ". PQ of all games " + GamesSystem.GetTotalAveragePQ().ToString("0.00")
                + " (before: " + GamesSystem.GetPreviousTotalAveragePQ().ToString("0.00") + ")");
            return;
        }
        Console.WriteLine(_game.GameName + ": level " + _game.Level + ", time left " + Math.Max(0.0f, _game.TimeLeft).ToString("0") + " s");
        Console.WriteLine("Info: " + Scenes.Get<UILabel>(_game.Canvas.GetPanel<InfoPanel>(), "_description").text);
        var play = _game.Canvas.GetComponentsInChildren<GamePanel>(false).FirstOrDefault(p => p.gameObject.name == "PlayPanel");
        if (play != null && play is Games.Game_1_2_2_7.PlayPanel)
        {
            var number = Scenes.Get<UILabel>(play, "_numberLabel");
            Console.WriteLine("Find: " + number.text + " (" + ColorName(number.color) + ")");
        }
        if (play != null && Scenes.Get<UIWidget>(play, "_successThumb").gameObject.activeSelf) Console.WriteLine("Thumb: success");
        if (play != null && Scenes.Get<UIWidget>(play, "_failedThumb").gameObject.activeSelf) Console.WriteLine("Thumb: failed");

        switch (_game)
        {
            case Games.Game_1_2_2_7.GameController g:
                var columns = g.StageConfig.Columns;
                for (var i = 0; i < g.Items.Count; i += columns)
                {
                    Console.WriteLine("  " + string.Join("  ", g.Items.Skip(i).Take(columns).Select(item =>
                        !item.gameObject.activeSelf ? "(tapped)" :
                        Scenes.Get<UILabel>(item, "_label").text + " " + ColorName(Scenes.Get<UILabel>(item, "_label").color)
                        + (item.Primary.GetComponent<Animation>().LastClip == "hide" ? " (hidden)" : string.Empty))));
                }
                break;
            case Games.Game_1_2_2_8.GameController g:
                var size = Games.Game_1_2_2_8.GameConfig.Size;
                var grid = Enumerable.Repeat('.', size * size).ToArray();
                var offset = 60.0f;
                foreach (var item in g.Items.Where(i => i.gameObject.activeInHierarchy))
                {
                    var column = (int)MathF.Round(item.transform.localPosition.x / offset + 2);
                    var row = (int)MathF.Round(2 - item.transform.localPosition.y / offset);
                    grid[row * size + column] = item.Sprite.flip == UIBasicSprite.Flip.Horizontally ? '>' :
                        item.Sprite.flip == UIBasicSprite.Flip.Vertically ? 'v' : item.R.z < 0 ? '^' : '<';
                }
                var color = g.Items.Count > 0 ? ColorName(g.Items[0].Sprite.color) : string.Empty;
                for (var row = 0; row < size; row++)
                {
                    Console.WriteLine("  " + string.Join(" ", grid.Skip(row * size).Take(size)) + (row == 0 ? "   " + color : string.Empty));
                }
                break;
            case Games.Game_1_2_2_9.GameController g:
                var board = Scenes.Get<Transform[]>(_game.Canvas.GetPanel<Games.Game_1_2_2_9.GameboardPanel>(), "_boards").First(b => b.gameObject.activeSelf);
                var items = board.GetComponentsInChildren<UIItem>(true);
                for (var i = 0; i < items.Length; i += Games.Game_1_2_2_9.GameConfig.Columns)
                {
                    Console.WriteLine("  " + string.Join("  ", items.Skip(i).Take(Games.Game_1_2_2_9.GameConfig.Columns).Select(item =>
                        !g.Items.Contains(item) ? "(tapped)" : Label(item) + " " + ColorName(item.Sprite.color))));
                }
                break;
        }
    }
}
