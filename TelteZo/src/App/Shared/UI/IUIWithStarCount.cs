/*
 * UI that shows a star count, set either directly or with an animation.
 */
namespace TelteZo.App.Shared.UI
{
    public interface IUIWithStarCount : IUnityUI
    {
        void SetStarCountDirectly(int newCount);
        void SetStarCountWithAnimation(int newCount);
    }
}
