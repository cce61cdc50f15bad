using System;
using System.Collections;

namespace Game.Remote
{
    /// <summary>
    /// An answer of the game's server. A failed request answers with its error.
    /// </summary>
    [Serializable]
    public class ServerResponce
    {
        public string error;

        public virtual void Apply(Hashtable hash)
        {
            error = hash.ToStr("error", null);
        }
    }

    /// <summary>
    /// The languages of the news, as the server numbers them.
    /// </summary>
    public enum NewsLanguage
    {
        English,
        Russian
    }

    /// <summary>
    /// What a piece of news leads to, as the server numbers it.
    /// </summary>
    public enum NewsEvent
    {
        None,
        Link,
        Update
    }
}
