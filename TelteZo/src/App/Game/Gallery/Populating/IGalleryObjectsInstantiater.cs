/*
 * Creates one gallery item UI per call and offers a call that clears gallery objects.
 */
namespace TelteZo.App.Game.Gallery.Populating
{
    using TelteZo.App.Game.Gallery.UI;

    public interface IGalleryObjectsInstantiater
    {
        IRoverGalleryItemUI InstantiateGalleryObject();
        void ClearGalleryObjects();
    }
}
