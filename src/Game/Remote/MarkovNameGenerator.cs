using System.Collections.Generic;
using System.Text;

namespace Game.Remote
{
    /// <summary>
    /// Makes new names from a chain of letters learnt from a few sample names.
    /// </summary>
    public static class MarkovNameGenerator
    {
        const int Order = 2;
        const int MinLength = 4;
        const int MaxLength = 9;

        static readonly string[] Samples =
        {
            "alina", "boris", "daria", "egor", "irina", "kirill", "larisa", "marina", "nikita", "olga",
            "pavel", "roman", "sofia", "timur", "valeria", "yaroslav", "zlata", "arseny", "milana", "denis",
        };

        static Dictionary<string, List<char>> _chain;

        public static string GetName()
        {
            if (_chain == null)
            {
                _chain = new();
                foreach (var sample in Samples)
                {
                    // '^' pads the start and '$' ends the name.
                    var text = new string('^', Order) + sample + "$";
                    for (var i = Order; i < text.Length; i++)
                    {
                        var key = text.Substring(i - Order, Order);
                        if (!_chain.TryGetValue(key, out var next)) _chain[key] = next = new();
                        next.Add(text[i]);
                    }
                }
            }

            while (true)
            {
                var name = new StringBuilder(new string('^', Order));
                while (name.Length - Order < MaxLength)
                {
                    var next = _chain[name.ToString(name.Length - Order, Order)];
                    var letter = next[UnityEngine.Random.Range(0, next.Count)];
                    if (letter == '$') break;
                    name.Append(letter);
                }
                var result = name.ToString(Order, name.Length - Order);
                if (result.Length >= MinLength)
                {
                    return char.ToUpper(result[0]) + result.Substring(1);
                }
            }
        }
    }
}
