using System.Linq;

namespace Cyrivo.Serialization
{
    public static class CsvReader
    {
        /// <summary>
        /// Rows end at '\n' and cells at ','. The text after the last '\n' is a row too, so a file that ends in
        /// a newline ends with an empty row. Missing cells are empty.
        /// </summary>
        public static string[,] Read(string csv)
        {
            var rows = csv.Replace("\r", string.Empty).Split('\n').Select(row => row.Split(',')).ToArray();
            var cells = new string[rows.Max(row => row.Length), rows.Length];
            for (var row = 0; row < rows.Length; row++)
            {
                for (var column = 0; column < cells.GetLength(0); column++)
                {
                    cells[column, row] = column < rows[row].Length ? rows[row][column] : string.Empty;
                }
            }
            return cells;
        }
    }
}
