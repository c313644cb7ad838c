/*
 * An image button that takes its base, hover and pressed images from the shared image cache when
 * it is constructed.
 */
using GALDELIX.Common.Controls;
using GALDELIX.Common.Core;

namespace GALDELIX.Interface.MediaView
{
	public sealed class MediaViewPlayerPin : ImageButton
	{
		public MediaViewPlayerPin()
		{
			Update(ImagesCache.Get(@"Buttons/VideoPin/base"), ImagesCache.Get(@"Buttons/VideoPin/hover"), ImagesCache.Get(@"Buttons/VideoPin/pressed"));
		}
	}
}
