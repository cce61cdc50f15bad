/*
 * Parses this game's spreadsheet CSV into per-stage settings: after the shared base loading, each
 * stage row from index 4 on supplies an integer in column D that becomes the stage's Speed.
 */
using Cyrivo;
using Cyrivo.Serialization;
using System;
using UnityEngine;

namespace Games.Game_1_2_2_8
{
    [Serializable]
    public class GameStageConfig
    {
        public float Speed;
    }

    [Serializable]
    public class GameConfig : SharedGameConfig
    {
        public const int Size = 5;
        /// <summary>
        /// CenterItem is the middle cell of the Size × Size grid in row-major order: row 2, column
        /// 2 gives 2 × 5 + 2 = 12.
        /// </summary>
        public const int CenterItem = 12;
        public const float StartPosition = 400.0f;
        public GameStageConfig[] Stages;
        
        public override string[,] Load(string csv)
        {
            var config = base.Load(csv);

            // Stage configs
            {
                var row = 4;
                // Stage rows start at index 4 and stop one before the last row index, so an upper
                // bound of 9 gives 5 stages from rows 4 to 8.
                var stageCount = config.GetUpperBound(1) - row;
                Stages = new GameStageConfig[stageCount];

                for (var i = 0; i < stageCount; i++)
                {
                    var index = i + row;
                    GameStageConfig stageConfig = new();

                    // Load obstales speed [D]
                    if (!int.TryParse(config[3, index], out var speed)) throw new FormatException(string.Format("Invalid config format, cell=D{0}", index + 1));
                    // The cell holds thousandths. PlayState advances by 1 / Speed per second, so a
                    // cell of 2500 gives Speed 2.5 and a 2.5 s crossing.
                    stageConfig.Speed = speed * 0.001f;

                    Stages[i] = stageConfig;
                }
            }

            return config;
        }
    }
}
