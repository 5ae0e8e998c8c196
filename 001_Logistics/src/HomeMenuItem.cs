/*
 * Holds one home menu entry's id, title, target type and icon string.
 */
using System;

namespace Logistics
{
    public class HomeMenuItem
    {
        /// <summary>
        /// Starts empty, so Icon reads an empty string rather than null until set.
        /// </summary>
        public string _menuicon = "";

        public HomeMenuItem()
        {
        }
        public int Id { get; set; }

        public string Title { get; set; }

        public Type TargetType { get; set; }
        public string Icon
        {
            get
            {
                return _menuicon;
            }
            set
            {
                _menuicon = value;
            }

        }


    }
}
