/*
 * Carries version strings, one general and one for iOS.
 */
using System;
namespace CalneRix.Models
{
    public class AppVersion
    {
        public string Version {get;set;}
        public string VersionIOS { get; set; }

        public AppVersion()
        {
        }
    }
}
