/*
 * Parses this game's spreadsheet CSV into per-stage flags. After the shared base loading, each
 * stage row from index 4 on reads integers from columns D and E, and any value above zero turns on
 * Animations or Order.
 */
using Cyrivo;
using System;

namespace Games.Game_1_2_2_9
{
    [Serializable]
    public class GameStageConfig
    {
        public bool Animations;
        public bool Order;
    }

    [Serializable]
    public class GameConfig : SharedGameConfig
    {
        public const int Columns = 4;
        public const int Rows = 5;
        
        public GameStageConfig[] Stages;
        
        public override string[,] Load(string csv)
        {
            var config = base.Load(csv);

            // Stage configs
            {
                var row = 4;
                // An upper row bound of 9 yields 5 stages from rows 4 to 8. The index + 1 in the
                // error message is the 1-based spreadsheet row, so row index 4 is reported as D5.
                var stageCount = config.GetUpperBound(1) - row;
                Stages = new GameStageConfig[stageCount];

                for (var i = 0; i < stageCount; i++)
                {
                    var index = i + row;
                    GameStageConfig stageConfig = new();

                    // Load animation flag [D]
                    if (!int.TryParse(config[3, index], out var animation)) throw new FormatException(string.Format("Invalid config format, cell=D{0}", index + 1));
                    
                    // Load order flag [E]
                    if (!int.TryParse(config[4, index], out var order)) throw new FormatException(string.Format("Invalid config format, cell=E{0}", index + 1));

                    // For example D = 0 and E = 2 give Animations false and Order true; Order
                    // makes CreateStageState number the items consecutively instead of in steps of
                    // 1 or 2.
                    stageConfig.Animations = (animation > 0);
                    stageConfig.Order = (order > 0);

                    Stages[i] = stageConfig;
                }
            }

            return config;
        }
    }
}
