using System.Threading.Tasks;
using GALDELIX.Common.Core;
using GALDELIX.Common.Services;

namespace GALDELIX.Interface.Videos
{
    /// <summary>
    /// The toast of a video upload that runs without its form (a camera capture, see
    /// VideosUpload.CameraUploadLoad): the strip at the top of the window while it runs, and the
    /// videos page that then gets the video.
    /// </summary>
    public static class ShowProToast
    {
        /// <summary>
        /// The videos page shown last, set on each of its visits.
        /// </summary>
        public static VideosPage itemsPage;

        /// <summary>
        /// Runs the upload with the strip telling of it; a failure is told as every request's is.
        /// </summary>
        public static Task<RequestsPoster.Poster> Show(Task<Newtonsoft.Json.Linq.JObject> upload)
        {
            return StaticObjects.loader.Add(upload, Localizations.UploadingMayTakeSeveralMinutes);
        }
    }
}
