using System;
using System.Collections.Generic;
using Xunit;
using zenmetor.Gluon;

// Groups, invites, join requests, group attributes and group-member attributes through the Gluon client.
public class GluonGroupTests
{
    static string Me { get { return Gluon.Instance.playerInfo.playerId; } }

    [Fact]
    public void GroupsInvitesAndJoinRequests()
    {
        Online.Init();
        string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        string other = Online.LoginAs("recruit-" + tag);
        string owner = Online.LoginAs("captain-" + tag);
        string name = "Easy" + tag;

        Online.Ok<CreateGroupRequest, CreateGroupResponse>(new CreateGroupRequest(name, "company", new List<GroupAttribute> { new GroupAttribute("motto", "Currahee") }, false, CreateGroupRequest.OwnerAbandonBehaviour.PROMOTE_ELDEST));
        Assert.False(Online.Ok<CheckGroupNameRequest, CheckGroupNameResponse>(new CheckGroupNameRequest(name, "company")).available);
        Assert.Equal(ErrorType.GROUP_ALREADY_EXISTS, Online.Call<CreateGroupRequest, CreateGroupResponse>(new CreateGroupRequest(name, "company", null, false, CreateGroupRequest.OwnerAbandonBehaviour.FORBID)).response.errorType);
        GroupSummary mine = Online.Ok<GetMyGroupsRequest, GetMyGroupsResponse>(new GetMyGroupsRequest("company")).groups.Find(g => g.groupName == name);
        Assert.Equal(owner, mine.owner.playerId);
        Assert.Equal(1, mine.currentMemberCount);

        string invitation = Online.Ok<SendJoinGroupInviteRequest, SendJoinGroupInviteResponse>(new SendJoinGroupInviteRequest(name, "company", other)).invitationId;
        Assert.Equal(other, Online.Ok<GetMySentGroupInvitesRequest, GetMySentGroupInvitesResponse>(new GetMySentGroupInvitesRequest("company")).sentGroupInvites[0].recipientPlayerInfo.playerId);

        Online.LoginAs("recruit-" + tag);
        ReceivedGroupInvite received = Online.Ok<GetMyReceivedGroupInvitesRequest, GetMyReceivedGroupInvitesResponse>(new GetMyReceivedGroupInvitesRequest("company")).receivedGroupInvites[0];
        Assert.Equal(owner, received.senderPlayerInfo.playerId);
        Assert.Equal(name, Online.Ok<AcceptJoinGroupInviteRequest, AcceptJoinGroupInviteResponse>(new AcceptJoinGroupInviteRequest(invitation, 10)).groupName);
        GetMyGroupMembersResponse members = Online.Ok<GetMyGroupMembersRequest, GetMyGroupMembersResponse>(new GetMyGroupMembersRequest(name, "company", 0, 10));
        Assert.Equal(2, members.totalMemberSize);
        Assert.Equal("OWNER", members.members.Find(m => m.playerInfo.playerId == owner).role);
        Online.Ok<LeaveGroupRequest, LeaveGroupResponse>(new LeaveGroupRequest(name, "company"));

        SendJoinGroupRequestResponse asked = Online.Ok<SendJoinGroupRequestRequest, SendJoinGroupRequestResponse>(new SendJoinGroupRequestRequest(name, "company", 10));
        Assert.Equal(JoinGroupRequestStatus.PENDING, asked.requestStatus);
        Assert.Equal(name, Online.Ok<GetSentJoinGroupRequestsRequest, GetSentJoinGroupRequestsResponse>(new GetSentJoinGroupRequestsRequest("company")).requests[0].groupName);

        Online.LoginAs("captain-" + tag);
        ReceivedJoinGroupRequest request = Online.Ok<GetReceivedJoinGroupRequestsRequest, GetReceivedJoinGroupRequestsResponse>(new GetReceivedJoinGroupRequestsRequest("company")).requests[0];
        Assert.Equal(other, request.playerInfo.playerId);
        Online.Ok<ApproveJoinGroupRequestRequest, ApproveJoinGroupRequestResponse>(new ApproveJoinGroupRequestRequest(request.requestId, 10));

        Online.Ok<SetGroupStatusRequest, SetGroupStatusResponse>(new SetGroupStatusRequest(name, "company", "AT_WAR"));
        Assert.Equal("AT_WAR", Online.Ok<GetGroupStatusRequest, GetGroupStatusResponse>(new GetGroupStatusRequest(name, "company")).groupStatus);
        Assert.Equal(name, Online.Ok<SearchForGroupsRequest, SearchForGroupsResponse>(new SearchForGroupsRequest("company", tag, 5)).groups[0].groupName);
        Assert.NotEmpty(Online.Ok<GetRandomGroupsRequest, GetRandomGroupsResponse>(new GetRandomGroupsRequest("company", 3)).groups);

        Online.Ok<ChangeGroupOwnerRequest, ChangeGroupOwnerResponse>(new ChangeGroupOwnerRequest(name, "company", other));
        Assert.Equal(ErrorType.CANNOT_PROCESS_REQUEST, Online.Call<RemovePlayerFromGroupRequest, RemovePlayerFromGroupResponse>(new RemovePlayerFromGroupRequest(name, "company", other)).response.errorType);

        Online.LoginAs("recruit-" + tag);
        Online.Ok<RemovePlayerFromGroupRequest, RemovePlayerFromGroupResponse>(new RemovePlayerFromGroupRequest(name, "company", owner));
        string renamed = name + "2";
        Assert.Equal(name, Online.Ok<ChangeGroupNameRequest, ChangeGroupNameResponse>(new ChangeGroupNameRequest(name, "company", renamed)).oldGroupName);
        Online.Ok<DeleteGroupRequest, DeleteGroupResponse>(new DeleteGroupRequest(renamed, "company"));
        Assert.Equal(ErrorType.GROUP_DOES_NOT_EXIST, Online.Call<GetGroupStatusRequest, GetGroupStatusResponse>(new GetGroupStatusRequest(renamed, "company")).response.errorType);
    }

    [Fact]
    public void GroupAttributesAndTheirNotification()
    {
        Online.Init();
        Assert.True(Online.Login());
        string name = "Dog" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Online.Ok<CreateGroupRequest, CreateGroupResponse>(new CreateGroupRequest(name, "company", null, true, CreateGroupRequest.OwnerAbandonBehaviour.DELETE_GROUP));
        List<GroupDescriptor> groups = new List<GroupDescriptor> { new GroupDescriptor(name, "company") };
        Assert.Equal(GroupDescriptorWithStatus.GroupSubscriptionStatus.SUBSCRIBED, Online.Ok<SubscribeToGroupNotificationsRequest, SubscribeToGroupNotificationsResponse>(new SubscribeToGroupNotificationsRequest(groups)).groupsWithStatus[0].subscriptionStatus);
        List<GroupAttributesModifiedNotification> notified = new List<GroupAttributesModifiedNotification>();
        Action<GroupAttributesModifiedNotification> onModified = n => notified.Add(n);
        Gluon.Instance.AddNotificationCallback(onModified);
        try
        {
            Online.Ok<SetGroupAttributesRequest, SetGroupAttributesResponse>(new SetGroupAttributesRequest(name, "company", new List<GroupAttribute> { new GroupAttribute("score", 5), new GroupAttribute("flag", "red") }));
            Online.Pump(() => notified.Count == 1);
            Assert.Equal("score", notified[0].listGroupAndModifiedAttributes[0].modifiedAttributes[0].name);

            Assert.Equal(12L, Online.Ok<ApplyDeltaToGroupAttributeRequest, ApplyDeltaToGroupAttributeResponse>(new ApplyDeltaToGroupAttributeRequest(name, "company", "score", 7)).attribute.value);
            Assert.Equal("red", Online.Ok<GetGroupAttributesRequest, GetGroupAttributesResponse>(new GetGroupAttributesRequest(name, "company", new List<string> { "flag" })).groupAttributes.attributes[0].value);
            Online.Ok<SetGroupAttributesForGroupsRequest, SetGroupAttributesForGroupsResponse>(new SetGroupAttributesForGroupsRequest(new List<GroupAttributes> { new GroupAttributes(groups[0], new List<GroupAttribute> { new GroupAttribute("size", 3) }) }));
            Assert.Equal(3, Online.Ok<GetGroupsAttributesRequest, GetGroupsAttributesResponse>(new GetGroupsAttributesRequest(groups, new List<string> { "size" })).groupsAttributes[0].attributes[0].value);
            Online.Ok<DeleteGroupAttributesRequest, DeleteGroupAttributesResponse>(new DeleteGroupAttributesRequest(name, "company", new List<string> { "flag" }));
            Assert.Equal(2, Online.Ok<GetAllGroupAttributesRequest, GetAllGroupAttributesResponse>(new GetAllGroupAttributesRequest(name, "company")).groupAttributes.attributes.Count);
            Online.Ok<DeleteAllGroupAttributesRequest, DeleteAllGroupAttributesResponse>(new DeleteAllGroupAttributesRequest(name, "company"));
            Assert.Empty(Online.Ok<GetAllGroupAttributesRequest, GetAllGroupAttributesResponse>(new GetAllGroupAttributesRequest(name, "company")).groupAttributes.attributes);
            Assert.Equal(GroupDescriptorWithStatus.GroupSubscriptionStatus.UNSUBSCRIBED, Online.Ok<UnsubscribeFromGroupNotificationsRequest, UnsubscribeFromGroupNotificationsResponse>(new UnsubscribeFromGroupNotificationsRequest(groups)).groupsWithStatus[0].subscriptionStatus);
        }
        finally
        {
            Gluon.Instance.RemoveNotificationCallback(onModified);
        }
    }

    [Fact]
    public void GroupMemberAttributes()
    {
        Online.Init();
        Assert.True(Online.Login());
        string me = Me, name = "Fox" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Online.Ok<CreateGroupRequest, CreateGroupResponse>(new CreateGroupRequest(name, "squad", null, true, CreateGroupRequest.OwnerAbandonBehaviour.DELETE_GROUP));
        Assert.Equal(me, Online.Ok<SetMyGroupMemberAttributesRequest, SetMyGroupMemberAttributesResponse>(new SetMyGroupMemberAttributesRequest(name, "squad", new List<PlayerAttribute> { new PlayerAttribute("role", "medic"), new PlayerAttribute("kills", 3) })).memberInfo.playerId);
        PlayerAndAttributes paa = new PlayerAndAttributes(new PlayerInfo(me));
        paa.attributes.Add(new PlayerAttribute("ammo", 90));
        Assert.Equal(me, Online.Ok<SetGroupMemberAttributesRequest, SetGroupMemberAttributesResponse>(new SetGroupMemberAttributesRequest(name, "squad", new List<PlayerAndAttributes> { paa })).members[0].playerId);

        Assert.Equal("medic", Online.Ok<GetMyGroupMemberAttributesRequest, GetMyGroupMemberAttributesResponse>(new GetMyGroupMemberAttributesRequest(name, "squad", new List<string> { "role" })).attributes.attributes[0].value);
        Assert.Equal(3, Online.Ok<GetAllMyGroupMemberAttributesRequest, GetAllMyGroupMemberAttributesResponse>(new GetAllMyGroupMemberAttributesRequest(name, "squad", 0, 10)).totalAttributeSize);
        Assert.Equal(90, Online.Ok<GetGroupMemberAttributesRequest, GetGroupMemberAttributesResponse>(new GetGroupMemberAttributesRequest(name, "squad", new List<string> { "ammo" })).attributes[0].attributes[0].value);
        Assert.Equal(3, Online.Ok<GetGroupMemberAttributesForPlayersRequest, GetGroupMemberAttributesForPlayersResponse>(new GetGroupMemberAttributesForPlayersRequest(name, "squad", new List<string> { me }, new List<string> { "kills" })).playersAndAttributes[0].attributes[0].value);
        Assert.Equal(3, Online.Ok<GetAllGroupMemberAttributesRequest, GetAllGroupMemberAttributesResponse>(new GetAllGroupMemberAttributesRequest(name, "squad", null, 0, 10)).membersWithAllAttributes[0].attributes.Count);
        Assert.Equal(2, Online.Ok<GetPaginatedGroupMemberAttributesRequest, GetPaginatedGroupMemberAttributesResponse>(new GetPaginatedGroupMemberAttributesRequest(name, "squad", new List<string> { "role", "ammo" }, 0, 10)).playersAndAttributes[0].attributes.Count);

        Online.Ok<DeleteMyGroupMemberAttributesRequest, DeleteMyGroupMemberAttributesResponse>(new DeleteMyGroupMemberAttributesRequest(name, "squad", new List<string> { "role" }));
        Online.Ok<DeleteGroupMemberAttributesRequest, DeleteGroupMemberAttributesResponse>(new DeleteGroupMemberAttributesRequest(name, "squad", new List<string> { me }, new List<string> { "ammo" }));
        Assert.Single(Online.Ok<GetAllMyGroupMemberAttributesRequest, GetAllMyGroupMemberAttributesResponse>(new GetAllMyGroupMemberAttributesRequest(name, "squad", 0, 10)).attributes.attributes);
        Online.Ok<DeleteGroupMemberAttributesForAllMembersRequest, DeleteGroupMemberAttributesForAllMembersResponse>(new DeleteGroupMemberAttributesForAllMembersRequest(name, "squad", new List<string> { "kills" }));
        Online.Ok<SetMyGroupMemberAttributesRequest, SetMyGroupMemberAttributesResponse>(new SetMyGroupMemberAttributesRequest(name, "squad", new List<PlayerAttribute> { new PlayerAttribute("a", 1) }));
        Online.Ok<DeleteAllMyGroupMemberAttributesRequest, DeleteAllMyGroupMemberAttributesResponse>(new DeleteAllMyGroupMemberAttributesRequest(name, "squad"));
        Online.Ok<SetMyGroupMemberAttributesRequest, SetMyGroupMemberAttributesResponse>(new SetMyGroupMemberAttributesRequest(name, "squad", new List<PlayerAttribute> { new PlayerAttribute("b", 2) }));
        Online.Ok<DeleteAllGroupMemberAttributesRequest, DeleteAllGroupMemberAttributesResponse>(new DeleteAllGroupMemberAttributesRequest(name, "squad", new List<string> { me }));
        Assert.Equal(0, Online.Ok<GetAllMyGroupMemberAttributesRequest, GetAllMyGroupMemberAttributesResponse>(new GetAllMyGroupMemberAttributesRequest(name, "squad", 0, 10)).totalAttributeSize);
    }
}
