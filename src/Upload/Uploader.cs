// An uploader, as the upload callbacks (UploadEnum.cs) name it; nothing here calls those callbacks.
namespace Upload
{
    public class Uploader
    {
    }
}
