/*
 * Contract for managers that take an OnStart call after setup.
 */
namespace Assets.Scripts
{
    public interface IManagerStart
    {
        void OnStart();
    }
}
