// Stand-in for FormsPinView.Core (not served by NuGet here): a PIN pad that collects PinLength
// digits, hands them to Validator and raises Success when it accepts them.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FormsPinView.Core
{
    public class PinView : View
    {
        readonly List<char> digits = new List<char>();

        public int PinLength { get; set; } = 4;
        public Func<IList<char>, bool> Validator { get; set; }

        public event EventHandler Success;

        /// <summary>The user taps one digit key; a full PIN is checked at once and the pad empties.</summary>
        public void Press(char digit)
        {
            digits.Add(digit);
            if (digits.Count < PinLength)
                return;
            var pin = new List<char>(digits);
            digits.Clear();
            if (Validator != null && Validator(pin))
                Success?.Invoke(this, EventArgs.Empty);
        }
    }
}
