/*
 * Maps each keyword straight to a file path in one folder and passes the write, existence check,
 * read and delete to System.IO. The assembly attribute lets DependencyService.Get<IFileService>
 * return this class.
 */
using System;
using System.IO;
using CalneRix.Models;
using Xamarin.Forms;

[assembly: Dependency(typeof(CalneRix.Terminal.FileService))]

namespace CalneRix.Terminal
{
    /// <summary>The user files, each keyword a file in a CalneRix folder under the local application data.</summary>
    public class FileService : IFileService
    {
        static readonly string Folder = Directory.CreateDirectory(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CalneRix")).FullName;

        static string PathOf(string keyword) => Path.Combine(Folder, keyword);

        public string WriteUserFile(string info, string keyword)
        {
            var path = PathOf(keyword);
            // Replaces any earlier content of the file.
            File.WriteAllText(path, info);
            return path;
        }

        public bool IsFileExist(string keyword) => File.Exists(PathOf(keyword));

        /// <summary>
        /// Throws if the file is missing, which is why NewDataCheck calls IsFileExist before
        /// reading.
        /// </summary>
        public string GetUserFile(string keyword) => File.ReadAllText(PathOf(keyword));

        public void DeleteUserFile(string keyword) => File.Delete(PathOf(keyword));
    }
}
