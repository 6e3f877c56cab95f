/*
 * Names the two Twitter calls used, posting a status and uploading media.
 */
namespace JALNEDOR.Twitter {

public enum Api {
  StatusUpdate,
  MediaUpload,
}
}
