// Stand-in for the social network service: no network is connected, so no feature (inviting a friend) is supported.
public class SocialNetworking
{
    public enum Capabilities
    {
        InviteFriend,
    }

    private static SocialNetworking instance = new SocialNetworking();

    public static SocialNetworking Instance
    {
        get { return instance; }
    }

    public bool CanSupportFeature(Capabilities c)
    {
        return false;
    }
}
