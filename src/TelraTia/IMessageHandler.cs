/*
 * Contract taking an integer message and an untyped parameter and returning a bool.
 */
namespace TelraTia
{
    public interface IMessageHandler
    {
        bool HandleMessage(int msg, object param);
    }
}
