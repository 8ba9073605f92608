/*
 * Wraps gallery items and decides when to offer an empty slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelteZo.Domain.Gallery
{
    public class RoverGallery
    {
        const int MaxGalleryItemCount = 18;


        public RoverGallery(List<RoverGalleryItem> galleryItems)
        {
            GalleryItems = galleryItems;
        }


        public List<RoverGalleryItem> GalleryItems { get; private set; }


        public bool EmptyItemShouldBeAdded
        {
            get
            {
                // True below 18 items when every item has data, which includes an empty list; 17
                // filled items give true, while 18 items or any item without data give false.
                return GalleryItems.Count < MaxGalleryItemCount && GalleryItems.All(g => g.HasData);
            }
        }
    }
}
