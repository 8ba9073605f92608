namespace TelteZo.App.Game.Gallery.UI
{
    using TelteZo.App.Shared.UI;

    /// <summary>
    /// The rover gallery screen; its slots are created through IGalleryObjectsInstantiater each
    /// time it is enabled.
    /// </summary>
    public interface IRoverGalleryUI : IUnityUI
    {
    }
}
