/*
 * Detects an exit gesture made of repeated Back presses. Back key-downs enter a five-slot history,
 * newest first; any other key-down clears the count, and key-ups are ignored.
 */
using System;


namespace UIC.Managers
{
    class LongBackToExitDetection
    {
        const int STACK_SIZE = 5;
        HistroyItem[] _History = new HistroyItem[STACK_SIZE];
        int _HistoryUsed = 0;

        class HistroyItem
        {
            public CPC.Actions.MyKeycode Key;
            public DateTime PressTime;
        }


        public bool Detect(CPC.Actions.MyKeycode key, bool down)
        {
            if (!down) return false;

            if (key != CPC.Actions.MyKeycode.Back)
                _HistoryUsed = 0;
            else
            {
                var now = DateTime.UtcNow;
                if (_History[0] == null)
                    for (int i = 0; i < STACK_SIZE; i++)
                        _History[i] = new HistroyItem();
                // Example: on the sixth Back press the last slot holds the first press. If that
                // press was under 2.5 s ago, true is returned and the count restarts.
                if (_HistoryUsed >= STACK_SIZE)
                    if (now - _History[STACK_SIZE - 1].PressTime < TimeSpan.FromSeconds(2.5))
                    {
                        _HistoryUsed = 0;
                        return true;
                    }

                // Shift old
                for (int i = STACK_SIZE - 1; i > 0; i--)
                    _History[i] = _History[i - 1];

                // Overrides real older
                _History[0] = new HistroyItem { Key = key, PressTime = now };
                _HistoryUsed++;
            }
            return false;
        }

    }
}
