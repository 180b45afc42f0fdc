using System.Web;
using System.IO;

namespace WebApplicationFile
{
    /// <summary>
    /// Handler for file upload.
    /// </summary>
    public class UploadFiles : IHttpHandler
    {
        /// <summary>
        /// Handler for file upload.
        /// </summary>
        /// <param name="context"> Holds the collection of files uploaded. </param>
        public void ProcessRequest(HttpContext context)
        {
            if (context.Request.Files.Count > 0)
            {
                HttpFileCollection files = context.Request.Files;
                // Enumerating the collection yields form field names rather than files, so each
                // file is looked up by its key.
                foreach (string key in files)
                {
                    HttpPostedFile file = files[key];
                    // Gets the file name from the client..
                    string fileName = Path.GetFileName(file.FileName);
                    //Complete file name with path..
                    fileName = context.Server.MapPath("~/uploads/" + fileName);
                    //Saves the file in the desired location..
                    file.SaveAs(fileName);
                }
            }
            // This runs whether or not any files were posted, so an empty request gets the same
            // reply.
            context.Response.ContentType = "text/plain";
            context.Response.Write("File Uploaded Successfully!");
        }

        /// <summary>
        /// Specifies if the handler can be re-used.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                // False makes ASP.NET create a new handler instance for each request instead of
                // pooling one.
                return false;
            }
        }
    }
}
