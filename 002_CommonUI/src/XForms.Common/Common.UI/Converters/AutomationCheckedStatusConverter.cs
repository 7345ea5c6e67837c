/*
 * Passes the name prefix to the base status converter and renders a checked flag as "Checked" or
 * "Unchecked".
 */
using System;

namespace Common.UI.Converters
{
    public class AutomationCheckedStatusConverter : AutomationStatusConverter<bool>
    {
        public AutomationCheckedStatusConverter(String namePrefix)
            : base(namePrefix)
        {
            ToStringConverter = (isChecked) => isChecked ? "Checked" : "Unchecked";
        }
    }
}
