// Stands in for the SocialConnector share plug-in: posting a message to a social service opens that
// service's share sheet on a device. Here no app is opened; the posts are kept in memory.
using System.Collections.Generic;

public static class SocialConnector
{
    public enum ServiceType { TWITTER, LINE, FACEBOOK }

    public struct Post
    {
        public ServiceType service;
        public string message;
        public string url;
    }

    static readonly List<Post> posts = new List<Post>();

    /// <summary>Posts handed to the share sheet so far.</summary>
    public static IList<Post> Posts { get { return posts.AsReadOnly(); } }

    public static void PostMessage(ServiceType type, string message)
    {
        PostMessage(type, message, null);
    }

    public static void PostMessage(ServiceType type, string message, string url)
    {
        posts.Add(new Post { service = type, message = message, url = url });
    }
}
