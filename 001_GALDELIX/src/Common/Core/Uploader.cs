using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Core;
using Windows.Networking.BackgroundTransfer;
using Windows.Storage;
using Windows.System;
using Windows.UI.Core;

namespace GALDELIX.Common.Core {
  public static class Uploader {
    public enum SizeLimits {
      mb200, gb2, none
    };

    /// <summary>
    /// Returns the server's response text, or null when the size check fails, and also when
    /// reading, uploading or reading the reply throws, because every exception is swallowed here.
    /// </summary>
    public static async Task<string> Run( object file, Action<BackgroundUploadProgress> progress_changed, SizeLimits limit, string upload_url, string file_name, CancellationTokenSource cts, bool one = true ) {
      string res = null;

      try {
        var files = new List<StorageFile>();

        if ( file is StorageFile ) {
          var file2 = ( StorageFile ) file;
          var prop = await file2.GetBasicPropertiesAsync();

          switch ( limit ) {
            case SizeLimits.gb2:
              // 2 GB, i.e. 2,147,483,648 bytes; a larger file shows an error and returns null.
              if ( prop.Size > 1024L * 1024 * 1024 * 2 ) {
                Error( Localizations.Long_NoMoreThan2GB );
                return null;
              }
              break;

            case SizeLimits.mb200:
              // 200 MB is 209,715,200 bytes; a larger file returns null and, unlike the gb2 case,
              // shows no message.
              if ( prop.Size > 1024 * 1024 * 200 ) {
                return null;
              }

              break;
          }

          files.Add( file2 );
        }
        else {
          // A list of files goes as one multipart request, its parts named file1, file2 and so on.
          files.AddRange( ( IEnumerable<StorageFile> ) file );
        }

        var upload = new BackgroundUploader();
        var parts = files.Select( ( f, i ) => {
          var part = new BackgroundTransferContentPart( file is StorageFile ? file_name : file_name + ( i + 1 ), f.Name );
          part.SetFile( f );
          return part;
        } ).ToList();
        upload.SetRequestHeader( "Connection", "Keep-Alive" );
        // The transfer group and the POST method depend on the one flag.
        upload.TransferGroup = BackgroundTransferGroup.CreateGroup( one ? "GALDELIX" : "mt" );

        if ( one ) {
          upload.
            Method = "POST";
        }

        var req = await upload.CreateUploadAsync( new Uri( upload_url ), parts ).AsTask( cts.Token );

        var progress = req.StartAsync();

        // The handler is attached after StartAsync, so progress reports raised before this point
        // are not passed on.
        progress.Progress += ( _, e ) => {
          progress_changed( e.Progress );
        };

        try {
          var upload2 = ( await progress.AsTask( cts.Token ) );

          using ( var s = new StreamReader( upload2.GetResultStreamAt( 0 ).AsStreamForRead() ) ) {
            res = await s.ReadToEndAsync();

            // A JSON reply that carries an "error" is cut down to its message; the upload result
            // itself is returned whole.
            if ( res.StartsWith( "{" ) ) {
              var error = Newtonsoft.Json.Linq.JToken.Parse( res )[ "error" ];
              if ( error != null ) {
                res = error.Type == Newtonsoft.Json.Linq.JTokenType.Object ? ( string ) error[ "error_msg" ] : ( string ) error;
              }
            }
          }
        }
        catch {
        }
      }
      catch {
      }

      return res;
    }

    public static async void Error( string e ) {
      // Marshals to the UI thread, since the message dialog has to be shown from there.
      await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync( CoreDispatcherPriority.Normal, async () => {
        try {
          await Core.Functions.GetSimpleMessage( e ).ShowAsync();
        }
        catch {
        }
      } );
    }
  }
}
