/*
 * Chooses between GET and POST for requests to the Twitter API.
 */
namespace JALNEDOR.Twitter {

public enum HttpRequestType {
  Get,
  Post
}
}
