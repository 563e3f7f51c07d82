/*
 * Contract for managers that take a first-phase OnInit setup call.
 */
namespace Assets.Scripts
{
    public interface IManagerInit
    {
        void OnInit();
    }
}
