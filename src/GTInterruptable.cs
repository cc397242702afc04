/*
 * Lets any number of listeners delay a continuation. Run builds a counter object and gives it to
 * every interrupter. Each interrupter may call Interrupt and later Continue. The continuation runs
 * once the count is back to zero.
 */
using System;

public class GTInterruptable
{
    private Action<IGTInterruptable> interrupters;
    
    public class GTInterruptableAction : IGTInterruptable
    {
        private Action _onContinue;
        /// <summary>
        /// Counts pending interruptions. The action runs only when this is zero.
        /// </summary>
        private int _interrupted;

        public GTInterruptableAction(Action onContinue)
        {
            _onContinue = onContinue;
            _interrupted = 0;
        }

        public void RunIfUninterrupted()
        {
            if (_interrupted == 0) {
                _onContinue?.Invoke();
                // Cleared after the first run, so later calls never invoke the action again.
                _onContinue = null;
            }
        }

        public void Interrupt() => _interrupted++;

        /// <summary>
        /// For example, two interrupters raise the count to 2. The first Continue brings it to 1
        /// and nothing runs. The second brings it to 0 and runs the action.
        /// </summary>
        public void Continue()
        {
            _interrupted--;
            RunIfUninterrupted();
        }
    }
    
    public void AddInterrupter(Action<IGTInterruptable> interrupter) => interrupters += interrupter;
    public void RemoveInterrupter(Action<IGTInterruptable> interrupter) => interrupters -= interrupter;

    public void Run(Action onContinue)
    {
        GTInterruptableAction gtInterruptableAction = new GTInterruptableAction(onContinue);
        interrupters?.Invoke(gtInterruptableAction);
        // If no interrupter called Interrupt, the continuation runs right away, inside Run.
        gtInterruptableAction.RunIfUninterrupted();
    }
}
