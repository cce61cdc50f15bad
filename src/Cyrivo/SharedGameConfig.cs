using Cyrivo.Serialization;
using System;

namespace Cyrivo
{
    /// <summary>
    /// Row 1 holds the session's seconds in B1. Rows 2 to 4 are free, and each game reads its stages from
    /// row 5.
    /// </summary>
    [Serializable]
    public class SharedGameConfig
    {
        public float SessionTime;

        /// <summary>
        /// Returns the cells as [column, row].
        /// </summary>
        public virtual string[,] Load(string csv)
        {
            var config = CsvReader.Read(csv);

            // Load session time [B1]
            if (!int.TryParse(config[1, 0], out var time)) throw new FormatException("Invalid config format, cell=B1");
            SessionTime = time;

            return config;
        }
    }
}
