/*
 * Contract for user files keyed by a keyword: write, check existence, read and delete.
 */
namespace CalneRix.Models
{
    public interface IFileService
    {
        string WriteUserFile(string info, string keyword);
        bool IsFileExist(string keyword);
        string GetUserFile(string keyword);
        void DeleteUserFile(string keyword);
    }
}
