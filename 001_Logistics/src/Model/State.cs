/*
 * Holds a location state and a destination state as two independent strings that start empty.
 * Nothing here compares them, so any same-state or different-state decision is made by the code
 * that reads them.
 */
using System.ComponentModel.DataAnnotations;

namespace Logistics.Model
{
    public class State
    {
        public string LocationState
        {
            get
            {
                return strlocationstate;
            }


            set
            {
                strlocationstate = value;
            }
        }
        public string DestinationState
        {
            get
            {
                return strdestinationstate;
            }


            set
            {
                strdestinationstate = value;
            }
        }

        

      
        private string strlocationstate = "";
        private string strdestinationstate = "";
      
    }
}
