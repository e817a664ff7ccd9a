/*
 * Bundles text payloads for several data categories, each with a flag marking new content, plus a
 * message given at construction.
 */
namespace CalneRix.Models
{
    public class BackgroundData
    {
        public string Msg {get;set;}

        public BackgroundData(string msg)
        {
            Msg = msg;
        }

        public string SupervisorNotes { get; set; }
        public string Absence { get; set; }
        public string Activity { get; set; }
        public string Marks { get; set; }
        public string Reciepts { get; set; }
        /// <summary>
        /// Mono has no matching New flag, unlike the other text fields.
        /// </summary>
        public string Mono { get; set; }

        public bool NewNotes { get; set; }
        public bool NewAbsence { get; set; }
        public bool NewActivity { get; set; }
        public bool NewMarks { get; set; }
        public bool NewReciepts { get; set; }
    }
}
