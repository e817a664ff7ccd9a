/*
 * Describes a school: its name, picture URI, an SQL URL and a login with password, all plain
 * settable properties behind private fields.
 */
using System;
namespace CalneRix.Models
{
    public class School

	{
        public School()
        {
        }
        private string name;
        private Uri picture;
        private string sqlUrl;
        private string login;
        private string password;

        public string Name { get => name; set { name = value; } }
        public Uri Picture { get => picture; set { picture = value; } }
        public string SQLUrl {get => sqlUrl; set=>sqlUrl = value;}
		public string Login {get => login; set=>login = value;}
		public string Password {get => password; set=>password = value;}
	}
}
