/*
 * Carries one wizard progress report: a position kept within 0 to 100, and a message stored as
 * given.
 */
namespace JallaRel.DbTools.Wizards
{
    /// <summary>
    /// WizardProgressEventArgs class represents wizard progress event arguments.
    /// </summary>
    public class WizardProgressEventArgs
    {
        private int _position;
        private string _message;

        public int Position
        {
            get { return _position; }
        }

        public string Message
        {
            get { return _message; }
        }

        public WizardProgressEventArgs(int position, string message)
        {
            // Out-of-range positions are clamped rather than rejected: -5 becomes 0 and 150
            // becomes 100.
            if (position < 0)
            {
                _position = 0;
            }
            else if (position > 100)
            {
                _position = 100;
            }
            else
            {
                _position = position;
            }

            _message = message;
        }
    }
}
