/*
 * Holds one friend entry from a social network: its SocialType, id and display name, all set
 * through the constructor. Name can be set only from inside the class.
 */
using UnityEngine;



public class SocialFriend
{
    public string Name { get; private set; }
    private SocialType _socialType;

    public SocialType SocialType
    {
        get { return _socialType; }
        set { _socialType = value; }
    }
    private string _id;
    public string Id
    {
        get { return _id; }
        set { _id = value; }
    }
    public SocialFriend(SocialType socialType, string id, string name)
    {
        SocialType = socialType;
        Id = id;
        Name = name;
    }
}
