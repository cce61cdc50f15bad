namespace Cyrivo
{
    public abstract class GameState
    {
        protected InfoPanel _infoPanel;

        public Game Game { get; internal set; }
        public StateMachine StateMachine { get; internal set; }

        public virtual void OnEnter()
        {
            _infoPanel = Game.Canvas.GetPanel<InfoPanel>();
        }

        public virtual void OnExit()
        {
        }
    }

    /// <summary>
    /// Every stage ends here. Once the session time is over the game ends, and otherwise the next
    /// stage starts.
    /// </summary>
    public class EndStageState : GameState
    {
        public override void OnEnter()
        {
            base.OnEnter();

            if (Game.IsTimerOver)
            {
                Game.EndGame();
            }
            else
            {
                Game.StartStage();
            }
        }
    }
}
