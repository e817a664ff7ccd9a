/*
 * Contract with one operation that subscribes and returns a string result.
 */
namespace CalneRix
{
    public interface ISubscribe
    {
        string Subscribe();
    }
}
