/*
 * Describes one saved rover in the gallery, keyed by a Guid that names both its image file and its
 * component storage key. Data arrives only through SetData, which also sets HasData. The image
 * path comes from Unity's persistent data path, which is read once when the type is first used.
 */
using System;
using System.IO;

namespace TelteZo.Domain.Gallery
{
    public class RoverGalleryItem
    {
        readonly Guid _guid;
        static readonly string PersistentDataPath;


        public RoverGalleryItem(Guid guid)
        {
            _guid = guid;
        }


        static RoverGalleryItem()
        {
            PersistentDataPath = UnityEngine.Application.persistentDataPath;
        }


        public Guid Guid => _guid;


        public string SavedComponentsKey => GetComponentSerializationKey(Guid);


        public byte[] ImageAsBytes
        {
            get; private set;
        }


        public string ComponentSerialization
        {
            get; private set;
        }


        public bool HasData
        {
            get; private set;
        }


        public string ImagePath
        {
            get
            {
                // For a given Guid the file is RoverGalleryImages/<guid>.png under that path, with
                // the Guid in its default hyphenated form.
                return Path.Combine(GalleryItemImagesDirectory.FullName, $"{Guid}.png");
            }
        }


        public static DirectoryInfo GalleryItemImagesDirectory
        {
            get
            {
                var path = Path.Combine(PersistentDataPath, "RoverGalleryImages");
                // This only describes the directory; nothing here creates it on disk.
                return new DirectoryInfo(path);
            }
        }


        /// <summary>
        /// Same value as SavedComponentsKey; both come from GetComponentSerializationKey.
        /// </summary>
        public string ComponentSerializationKey => GetComponentSerializationKey(Guid);


        public static string GetComponentSerializationKey(Guid guid)
        {
            return $"SavedComponentsOfGalleryItem{guid}";
        }


        public void SetData(byte[] imageAsBytes, string componentSerialization)
        {
            ImageAsBytes = imageAsBytes;
            ComponentSerialization = componentSerialization;
            HasData = true;
        }
    }
}
