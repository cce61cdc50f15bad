using Cyrivo;
using System;

namespace Games.Game_1_2_2_7
{
    [Serializable]
    public class GameStageConfig
    {
        public int Columns;
        public int Rows;
        public bool Animations;
    }

    [Serializable]
    public class GameConfig : SharedGameConfig
    {
        public GameStageConfig[] Stages;

        public override string[,] Load(string csv)
        {
            var config = base.Load(csv);

            // Stage configs
            {
                // Stage rows start at row index 4, giving GetUpperBound(1) - 4 stages.
                var row = 4;
                var stageCount = config.GetUpperBound(1) - row;
                Stages = new GameStageConfig[stageCount];

                for (var i = 0; i < stageCount; i++)
                {
                    var index = i + row;
                    GameStageConfig stageConfig = new();

                    // Load columns [D]
                    if (!int.TryParse(config[3, index], out var columns)) throw new FormatException(string.Format("Invalid config format, cell=D{0}", index + 1));

                    // Load rows [E]
                    if (!int.TryParse(config[4, index], out var rows)) throw new FormatException(string.Format("Invalid config format, cell=E{0}", index + 1));

                    // Load animation flag [F]
                    if (!int.TryParse(config[5, index], out var animation)) throw new FormatException(string.Format("Invalid config format, cell=F{0}", index + 1));

                    stageConfig.Columns = columns;
                    stageConfig.Rows = rows;
                    // Any positive integer enables the flag, while zero or a negative value
                    // disables it.
                    stageConfig.Animations = (animation > 0);

                    Stages[i] = stageConfig;
                }
            }

            return config;
        }
    }
}
