/*
 * Lets an object receive a per-frame update with the elapsed milliseconds.
 */
namespace WorldBuilderCS
{
    public interface IPerFrameUpdateTarget
    {
        void DoPerFrameUpdate(float elapsedMilliSecs);
    }
}
