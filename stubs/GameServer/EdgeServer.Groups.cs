// Part of the stand-in for the game server (the Gluon edge), written from the game's callers: groups, their
// invites and join requests, status, group attributes and group-member attributes.
using System;
using System.Collections.Generic;
using zenmetor.Gluon;

namespace GameServer
{
    public partial class EdgeServer
    {
        class Group
        {
            public string name, type, ownerId, status = "ACTIVE";
            public bool open;
            public CreateGroupRequest.OwnerAbandonBehaviour abandon;
            public readonly List<string> members = new List<string>();
            public readonly Dictionary<string, object> attributes = new Dictionary<string, object>();
            public readonly Dictionary<string, Dictionary<string, object>> memberAttributes = new Dictionary<string, Dictionary<string, object>>();
            public string Key { get { return type + "/" + name; } }
        }

        class Invite { public string id, groupKey, fromId, toId; public DateTime date; }

        readonly Dictionary<string, Group> _groups = new Dictionary<string, Group>();
        readonly List<Invite> _invites = new List<Invite>();
        readonly List<Invite> _joinRequests = new List<Invite>();
        int _nextInvite = 1;

        Group FindGroup(string name, string type)
        {
            Group group;
            return _groups.TryGetValue(type + "/" + name, out group) ? group : null;
        }

        GroupSummary Summary(Group g)
        {
            Player owner = FindPlayer(g.ownerId);
            return new GroupSummary(g.name, g.type, owner == null ? null : owner.Info, g.open, g.status, g.members.Count);
        }

        void Join(Group g, string playerId)
        {
            if (g.members.Contains(playerId)) return;
            g.members.Add(playerId);
            Notify(playerId, new GroupMembershipModifiedNotification { group = Summary(g), modificationType = GroupMembershipModifiedNotification.ModificationType.ADDED_TO_GROUP });
        }

        void Leave(Group g, string playerId)
        {
            g.members.Remove(playerId);
            g.memberAttributes.Remove(playerId);
            if (g.ownerId == playerId)
            {
                if (g.members.Count == 0 || g.abandon == CreateGroupRequest.OwnerAbandonBehaviour.DELETE_GROUP) _groups.Remove(g.Key);
                else g.ownerId = g.members[0];
            }
            Notify(playerId, new GroupMembershipModifiedNotification { group = Summary(g), modificationType = GroupMembershipModifiedNotification.ModificationType.REMOVED_FROM_GROUP });
        }

        T NoGroup<T>(string name, string type) where T : AbstractGluonResponseMessage, new()
        {
            return Fail<T>(ErrorType.GROUP_DOES_NOT_EXIST, "No group " + type + "/" + name);
        }

        AbstractGluonResponseMessage Handle(Peer peer, CreateGroupRequest r)
        {
            if (string.IsNullOrEmpty(r.groupName)) return Fail<CreateGroupResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No group name");
            if (FindGroup(r.groupName, r.groupType) != null) return Fail<CreateGroupResponse>(ErrorType.GROUP_ALREADY_EXISTS, r.groupName + " exists");
            Group g = new Group { name = r.groupName, type = r.groupType, ownerId = peer.playerId, open = r.isGroupOpen, abandon = r.ownerAbandonBehaviour };
            if (r.attributes != null) foreach (GroupAttribute a in r.attributes) g.attributes[a.name] = a.value;
            _groups[g.Key] = g;
            Join(g, peer.playerId);
            return new CreateGroupResponse { groupName = g.name, groupType = g.type };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteGroupRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<DeleteGroupResponse>(r.groupName, r.groupType);
            if (g.ownerId != peer.playerId) return Fail<DeleteGroupResponse>(ErrorType.CANNOT_PROCESS_REQUEST, "Only the owner deletes a group");
            _groups.Remove(g.Key);
            foreach (string id in g.members) Notify(id, new GroupMembershipModifiedNotification { group = Summary(g), modificationType = GroupMembershipModifiedNotification.ModificationType.GROUP_DELETED });
            return new DeleteGroupResponse { groupName = g.name, groupType = g.type };
        }

        AbstractGluonResponseMessage Handle(Peer peer, LeaveGroupRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null || !g.members.Contains(peer.playerId)) return NoGroup<LeaveGroupResponse>(r.groupName, r.groupType);
            if (g.ownerId == peer.playerId && g.members.Count > 1 && g.abandon == CreateGroupRequest.OwnerAbandonBehaviour.FORBID)
                return Fail<LeaveGroupResponse>(ErrorType.CANNOT_PROCESS_REQUEST, "The owner may not leave");
            Leave(g, peer.playerId);
            return new LeaveGroupResponse { groupName = g.name, groupType = g.type };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetMyGroupsRequest r)
        {
            List<GroupSummary> groups = new List<GroupSummary>();
            foreach (Group g in _groups.Values) if (g.members.Contains(peer.playerId) && (r.groupType == null || g.type == r.groupType)) groups.Add(Summary(g));
            return new GetMyGroupsResponse { groups = groups };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetMyGroupMembersRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null || !g.members.Contains(peer.playerId)) return NoGroup<GetMyGroupMembersResponse>(r.groupName, r.groupType);
            List<MyGroupMember> members = new List<MyGroupMember>();
            foreach (string id in g.members) members.Add(new MyGroupMember(FindPlayer(id).Info, id == g.ownerId ? "OWNER" : "MEMBER", new List<string>()));
            int size = r.memberSize > 0 ? r.memberSize : members.Count;
            return new GetMyGroupMembersResponse { group = Summary(g), pageIndex = r.pageIndex, memberSize = size, totalPages = Pages(members.Count, size), totalMemberSize = members.Count, members = Page(members, r.pageIndex * size, size) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SendJoinGroupInviteRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null || !g.members.Contains(peer.playerId)) return NoGroup<SendJoinGroupInviteResponse>(r.groupName, r.groupType);
            if (FindPlayer(r.playerId) == null) return Fail<SendJoinGroupInviteResponse>(ErrorType.PLAYER_NOT_FOUND, "No player " + r.playerId);
            Invite invite = new Invite { id = "I" + (_nextInvite++), groupKey = g.Key, fromId = peer.playerId, toId = r.playerId, date = DateTime.UtcNow };
            _invites.Add(invite);
            return new SendJoinGroupInviteResponse { invitationId = invite.id };
        }

        Invite FindInvite(List<Invite> list, string id)
        {
            foreach (Invite invite in list) if (invite.id == id) return invite;
            return null;
        }

        AbstractGluonResponseMessage Handle(Peer peer, AcceptJoinGroupInviteRequest r)
        {
            Invite invite = FindInvite(_invites, r.invitiationId);
            if (invite == null || invite.toId != peer.playerId) return Fail<AcceptJoinGroupInviteResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No invitation " + r.invitiationId);
            Group g;
            if (!_groups.TryGetValue(invite.groupKey, out g)) return Fail<AcceptJoinGroupInviteResponse>(ErrorType.GROUP_DOES_NOT_EXIST, "The group is gone");
            if (r.maxGroupSize > 0 && g.members.Count >= r.maxGroupSize) return Fail<AcceptJoinGroupInviteResponse>(ErrorType.CANNOT_PROCESS_REQUEST, "The group is full");
            _invites.Remove(invite);
            Join(g, peer.playerId);
            return new AcceptJoinGroupInviteResponse { groupName = g.name, groupType = g.type, invitationId = invite.id };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteJoinGroupInviteRequest r)
        {
            Invite invite = FindInvite(_invites, r.invitiationId);
            if (invite == null || (invite.toId != peer.playerId && invite.fromId != peer.playerId)) return Fail<DeleteJoinGroupInviteResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No invitation " + r.invitiationId);
            _invites.Remove(invite);
            return new DeleteJoinGroupInviteResponse { invitationId = invite.id };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetMyReceivedGroupInvitesRequest r)
        {
            List<ReceivedGroupInvite> list = new List<ReceivedGroupInvite>();
            foreach (Invite i in _invites)
            {
                Group g;
                if (i.toId == peer.playerId && _groups.TryGetValue(i.groupKey, out g) && (r.groupType == null || g.type == r.groupType))
                    list.Add(new ReceivedGroupInvite(i.id, FindPlayer(i.fromId).Info, g.name, g.type, i.date));
            }
            return new GetMyReceivedGroupInvitesResponse { receivedGroupInvites = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetMySentGroupInvitesRequest r)
        {
            List<SentGroupInvite> list = new List<SentGroupInvite>();
            foreach (Invite i in _invites)
            {
                Group g;
                if (i.fromId == peer.playerId && _groups.TryGetValue(i.groupKey, out g) && (r.groupType == null || g.type == r.groupType))
                    list.Add(new SentGroupInvite(i.id, FindPlayer(i.toId).Info, g.name, g.type, i.date));
            }
            return new GetMySentGroupInvitesResponse { sentGroupInvites = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SendJoinGroupRequestRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<SendJoinGroupRequestResponse>(r.groupName, r.groupType);
            if (r.maxGroupSize > 0 && g.members.Count >= r.maxGroupSize) return Fail<SendJoinGroupRequestResponse>(ErrorType.CANNOT_PROCESS_REQUEST, "The group is full");
            if (g.open)
            {
                Join(g, peer.playerId);
                return new SendJoinGroupRequestResponse { groupName = g.name, groupType = g.type, requestStatus = JoinGroupRequestStatus.ACCEPTED };
            }
            _joinRequests.Add(new Invite { id = "R" + (_nextInvite++), groupKey = g.Key, fromId = peer.playerId, toId = g.ownerId, date = DateTime.UtcNow });
            return new SendJoinGroupRequestResponse { groupName = g.name, groupType = g.type, requestStatus = JoinGroupRequestStatus.PENDING };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ApproveJoinGroupRequestRequest r)
        {
            Invite request = FindInvite(_joinRequests, r.requestId);
            Group g = null;
            if (request == null || !_groups.TryGetValue(request.groupKey, out g) || g.ownerId != peer.playerId)
                return Fail<ApproveJoinGroupRequestResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No join request " + r.requestId);
            if (r.maxGroupSize > 0 && g.members.Count >= r.maxGroupSize) return Fail<ApproveJoinGroupRequestResponse>(ErrorType.CANNOT_PROCESS_REQUEST, "The group is full");
            _joinRequests.Remove(request);
            Join(g, request.fromId);
            return new ApproveJoinGroupRequestResponse { groupName = g.name, groupType = g.type, requestId = request.id };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteJoinGroupRequestRequest r)
        {
            Invite request = FindInvite(_joinRequests, r.requestId);
            if (request == null || (request.fromId != peer.playerId && request.toId != peer.playerId)) return Fail<DeleteJoinGroupRequestResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No join request " + r.requestId);
            _joinRequests.Remove(request);
            return new DeleteJoinGroupRequestResponse { requestId = request.id };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetReceivedJoinGroupRequestsRequest r)
        {
            List<ReceivedJoinGroupRequest> list = new List<ReceivedJoinGroupRequest>();
            foreach (Invite i in _joinRequests)
            {
                Group g;
                if (_groups.TryGetValue(i.groupKey, out g) && g.ownerId == peer.playerId && (r.groupType == null || g.type == r.groupType))
                    list.Add(new ReceivedJoinGroupRequest(i.id, FindPlayer(i.fromId).Info, g.name, g.type, i.date));
            }
            return new GetReceivedJoinGroupRequestsResponse { requests = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetSentJoinGroupRequestsRequest r)
        {
            List<SentJoinGroupRequest> list = new List<SentJoinGroupRequest>();
            foreach (Invite i in _joinRequests)
            {
                Group g;
                if (i.fromId == peer.playerId && _groups.TryGetValue(i.groupKey, out g) && (r.groupType == null || g.type == r.groupType))
                    list.Add(new SentJoinGroupRequest(i.id, g.name, g.type, i.date));
            }
            return new GetSentJoinGroupRequestsResponse { requests = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetGroupStatusRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<SetGroupStatusResponse>(r.groupName, r.groupType);
            string old = g.status;
            g.status = r.groupStatus;
            foreach (string id in g.members)
                Notify(id, new GroupStateModifiedNotification { group = Summary(g), oldValue = old, currentValue = r.groupStatus, modificationType = GroupStateModifiedNotification.ModificationType.STATE_CHANGED });
            return new SetGroupStatusResponse { groupName = g.name, groupType = g.type, groupStatus = g.status };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetGroupStatusRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<GetGroupStatusResponse>(r.groupName, r.groupType);
            return new GetGroupStatusResponse { groupName = g.name, groupType = g.type, groupStatus = g.status };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SearchForGroupsRequest r)
        {
            List<GroupSummary> groups = new List<GroupSummary>();
            foreach (Group g in _groups.Values)
                if ((r.groupType == null || g.type == r.groupType) && (string.IsNullOrEmpty(r.searchString) || g.name.IndexOf(r.searchString, StringComparison.OrdinalIgnoreCase) >= 0)
                    && (r.maxGroupsToReturn <= 0 || groups.Count < r.maxGroupsToReturn))
                    groups.Add(Summary(g));
            return new SearchForGroupsResponse { groups = groups };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetRandomGroupsRequest r)
        {
            List<GroupSummary> groups = new List<GroupSummary>();
            List<Group> all = new List<Group>(_groups.Values);
            Random random = new Random();
            while (all.Count > 0 && (r.numGroups <= 0 || groups.Count < r.numGroups))
            {
                Group g = all[random.Next(all.Count)];
                all.Remove(g);
                if (r.groupType == null || g.type == r.groupType) groups.Add(Summary(g));
            }
            return new GetRandomGroupsResponse { groups = groups };
        }

        AbstractGluonResponseMessage Handle(Peer peer, RemovePlayerFromGroupRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<RemovePlayerFromGroupResponse>(r.groupName, r.groupType);
            if (g.ownerId != peer.playerId || !g.members.Contains(r.playerId)) return Fail<RemovePlayerFromGroupResponse>(ErrorType.CANNOT_PROCESS_REQUEST, "Cannot remove " + r.playerId);
            Leave(g, r.playerId);
            return new RemovePlayerFromGroupResponse { groupName = g.name, groupType = g.type, playerId = r.playerId };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ChangeGroupOwnerRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<ChangeGroupOwnerResponse>(r.groupName, r.groupType);
            if (g.ownerId != peer.playerId || !g.members.Contains(r.newOwnerId)) return Fail<ChangeGroupOwnerResponse>(ErrorType.CANNOT_PROCESS_REQUEST, "Cannot hand the group to " + r.newOwnerId);
            g.ownerId = r.newOwnerId;
            Notify(r.newOwnerId, new GroupMembershipModifiedNotification { group = Summary(g), modificationType = GroupMembershipModifiedNotification.ModificationType.PROMOTED_TO_OWNER });
            Notify(peer.playerId, new GroupMembershipModifiedNotification { group = Summary(g), modificationType = GroupMembershipModifiedNotification.ModificationType.DEMOTED_FROM_OWNER });
            return new ChangeGroupOwnerResponse { groupName = g.name, groupType = g.type, newOwnerId = r.newOwnerId };
        }

        AbstractGluonResponseMessage Handle(Peer peer, CheckGroupNameRequest r)
        {
            return new CheckGroupNameResponse { groupName = r.groupName, groupType = r.groupType, available = !string.IsNullOrEmpty(r.groupName) && FindGroup(r.groupName, r.groupType) == null };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ChangeGroupNameRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<ChangeGroupNameResponse>(r.groupName, r.groupType);
            if (string.IsNullOrEmpty(r.newGroupName) || FindGroup(r.newGroupName, r.groupType) != null) return Fail<ChangeGroupNameResponse>(ErrorType.GROUP_ALREADY_EXISTS, r.newGroupName + " exists");
            _groups.Remove(g.Key);
            g.name = r.newGroupName;
            _groups[g.Key] = g;
            foreach (string id in g.members)
                Notify(id, new GroupStateModifiedNotification { group = Summary(g), oldValue = r.groupName, currentValue = g.name, modificationType = GroupStateModifiedNotification.ModificationType.NAME_CHANGED });
            return new ChangeGroupNameResponse { groupName = g.name, groupType = g.type, oldGroupName = r.groupName };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SubscribeToGroupNotificationsRequest r)
        {
            List<GroupDescriptorWithStatus> list = new List<GroupDescriptorWithStatus>();
            foreach (GroupDescriptor d in r.groups ?? new List<GroupDescriptor>())
            {
                bool exists = FindGroup(d.groupName, d.groupType) != null;
                if (exists) peer.subscribedGroups.Add(d.groupType + "/" + d.groupName);
                list.Add(new GroupDescriptorWithStatus(exists ? GroupDescriptorWithStatus.GroupSubscriptionStatus.SUBSCRIBED : GroupDescriptorWithStatus.GroupSubscriptionStatus.NOT_SUBSCRIBED) { groupName = d.groupName, groupType = d.groupType });
            }
            return new SubscribeToGroupNotificationsResponse { groupsWithStatus = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, UnsubscribeFromGroupNotificationsRequest r)
        {
            List<GroupDescriptorWithStatus> list = new List<GroupDescriptorWithStatus>();
            foreach (GroupDescriptor d in r.groups ?? new List<GroupDescriptor>())
            {
                bool removed = peer.subscribedGroups.Remove(d.groupType + "/" + d.groupName);
                list.Add(new GroupDescriptorWithStatus(removed ? GroupDescriptorWithStatus.GroupSubscriptionStatus.UNSUBSCRIBED : GroupDescriptorWithStatus.GroupSubscriptionStatus.NOT_SUBSCRIBED) { groupName = d.groupName, groupType = d.groupType });
            }
            return new UnsubscribeFromGroupNotificationsResponse { groupsWithStatus = list };
        }

        // Group attributes
        GroupAttributes AttributesOf(Group g, List<string> names)
        {
            List<GroupAttribute> list = new List<GroupAttribute>();
            foreach (KeyValuePair<string, object> a in g.attributes) if (names == null || names.Count == 0 || names.Contains(a.Key)) list.Add(new GroupAttribute(a.Key, a.Value));
            return new GroupAttributes(new GroupDescriptor(g.name, g.type), list);
        }

        void StoreGroupAttributes(Group g, List<GroupAttribute> attributes)
        {
            List<ModifiedGroupAttribute> modified = new List<ModifiedGroupAttribute>();
            if (attributes != null) foreach (GroupAttribute a in attributes) { g.attributes[a.name] = a.value; modified.Add(new ModifiedGroupAttribute(a.name, a.value)); }
            GroupAttributesModifiedNotification notification = new GroupAttributesModifiedNotification
            {
                listGroupAndModifiedAttributes = new List<GroupAndModifiedAttributes> { new GroupAndModifiedAttributes(new GroupDescriptor(g.name, g.type), g.members.Count, 0, modified) }
            };
            foreach (Peer p in _peers.ToArray()) if (p.subscribedGroups.Contains(g.Key)) Send(p, notification);
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetGroupAttributesRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<SetGroupAttributesResponse>(r.groupName, r.groupType);
            StoreGroupAttributes(g, r.attributes);
            return new SetGroupAttributesResponse { groupName = g.name, groupType = g.type };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetGroupAttributesForGroupsRequest r)
        {
            List<GroupDescriptor> done = new List<GroupDescriptor>();
            foreach (GroupAttributes ga in r.groupsAttributes ?? new List<GroupAttributes>())
            {
                Group g = ga.group == null ? null : FindGroup(ga.group.groupName, ga.group.groupType);
                if (g == null) return Fail<SetGroupAttributesForGroupsResponse>(ErrorType.GROUP_DOES_NOT_EXIST, "No such group");
                StoreGroupAttributes(g, ga.attributes);
                done.Add(new GroupDescriptor(g.name, g.type));
            }
            return new SetGroupAttributesForGroupsResponse { groups = done };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetGroupAttributesRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<GetGroupAttributesResponse>(r.groupName, r.groupType);
            return new GetGroupAttributesResponse { groupAttributes = AttributesOf(g, r.attributeNames) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetAllGroupAttributesRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<GetAllGroupAttributesResponse>(r.groupName, r.groupType);
            return new GetAllGroupAttributesResponse { groupAttributes = AttributesOf(g, null) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetGroupsAttributesRequest r)
        {
            List<GroupAttributes> list = new List<GroupAttributes>();
            foreach (GroupDescriptor d in r.groups ?? new List<GroupDescriptor>())
            {
                Group g = FindGroup(d.groupName, d.groupType);
                if (g != null) list.Add(AttributesOf(g, r.attributeNames));
            }
            return new GetGroupsAttributesResponse { groupsAttributes = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteGroupAttributesRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<DeleteGroupAttributesResponse>(r.groupName, r.groupType);
            if (r.attributeNames != null) foreach (string name in r.attributeNames) g.attributes.Remove(name);
            return new DeleteGroupAttributesResponse { groupName = g.name, groupType = g.type };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteAllGroupAttributesRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<DeleteAllGroupAttributesResponse>(r.groupName, r.groupType);
            g.attributes.Clear();
            return new DeleteAllGroupAttributesResponse { groupName = g.name, groupType = g.type };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ApplyDeltaToGroupAttributeRequest r)
        {
            Group g = FindGroup(r.groupName, r.groupType);
            if (g == null) return NoGroup<ApplyDeltaToGroupAttributeResponse>(r.groupName, r.groupType);
            object old;
            long value = g.attributes.TryGetValue(r.attributeName ?? "", out old) && old != null ? Convert.ToInt64(old) : 0;
            StoreGroupAttributes(g, new List<GroupAttribute> { new GroupAttribute(r.attributeName, value + r.delta) });
            return new ApplyDeltaToGroupAttributeResponse { groupName = g.name, groupType = g.type, attribute = new GroupAttribute(r.attributeName, value + r.delta) };
        }

        // Group-member attributes
        Dictionary<string, object> MemberAttributes(Group g, string playerId)
        {
            Dictionary<string, object> attributes;
            if (!g.memberAttributes.TryGetValue(playerId, out attributes)) g.memberAttributes[playerId] = attributes = new Dictionary<string, object>();
            return attributes;
        }

        PlayerAndAttributes MemberWithAttributes(Group g, string playerId, List<string> names)
        {
            PlayerAndAttributes paa = new PlayerAndAttributes(FindPlayer(playerId).Info);
            foreach (KeyValuePair<string, object> a in MemberAttributes(g, playerId))
                if (names == null || names.Count == 0 || names.Contains(a.Key)) paa.attributes.Add(new PlayerAttribute(a.Key, a.Value));
            return paa;
        }

        Group MyGroup(Peer peer, string name, string type)
        {
            Group g = FindGroup(name, type);
            return g != null && g.members.Contains(peer.playerId) ? g : null;
        }

        List<string> MembersOf(Group g, List<string> playerIds)
        {
            List<string> ids = new List<string>();
            foreach (string id in g.members) if (playerIds == null || playerIds.Contains(id)) ids.Add(id);
            return ids;
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetMyGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<SetMyGroupMemberAttributesResponse>(r.groupName, r.groupType);
            if (r.attributes != null) foreach (PlayerAttribute a in r.attributes) MemberAttributes(g, peer.playerId)[a.name] = a.value;
            return new SetMyGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, memberInfo = Me(peer).Info };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<SetGroupMemberAttributesResponse>(r.groupName, r.groupType);
            List<PlayerInfo> members = new List<PlayerInfo>();
            foreach (PlayerAndAttributes paa in r.playersAndAttributes ?? new List<PlayerAndAttributes>())
            {
                string id = paa.playerInfo == null ? null : paa.playerInfo.playerId;
                if (id == null || !g.members.Contains(id)) return Fail<SetGroupMemberAttributesResponse>(ErrorType.PLAYER_NOT_FOUND, "Not a member: " + id);
                if (paa.attributes != null) foreach (PlayerAttribute a in paa.attributes) MemberAttributes(g, id)[a.name] = a.value;
                members.Add(FindPlayer(id).Info);
            }
            return new SetGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, members = members };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetMyGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<GetMyGroupMemberAttributesResponse>(r.groupName, r.groupType);
            return new GetMyGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, attributes = MemberWithAttributes(g, peer.playerId, r.attributeNames) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetAllMyGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<GetAllMyGroupMemberAttributesResponse>(r.groupName, r.groupType);
            PlayerAndAttributes all = MemberWithAttributes(g, peer.playerId, null);
            int size = r.attributeSize > 0 ? r.attributeSize : Math.Max(1, all.attributes.Count);
            int total = all.attributes.Count;
            all.attributes = Page(all.attributes, r.pageIndex * size, size);
            return new GetAllMyGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, pageIndex = r.pageIndex, attributeSize = size, totalPages = Pages(total, size), totalAttributeSize = total, attributes = all };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<GetGroupMemberAttributesResponse>(r.groupName, r.groupType);
            List<PlayerAndAttributes> list = new List<PlayerAndAttributes>();
            foreach (string id in g.members) list.Add(MemberWithAttributes(g, id, r.attributeNames));
            return new GetGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, attributes = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetGroupMemberAttributesForPlayersRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<GetGroupMemberAttributesForPlayersResponse>(r.groupName, r.groupType);
            List<PlayerAndAttributes> list = new List<PlayerAndAttributes>();
            foreach (string id in MembersOf(g, r.playerIds)) list.Add(MemberWithAttributes(g, id, r.attributeNames));
            return new GetGroupMemberAttributesForPlayersResponse { groupName = g.name, groupType = g.type, playersAndAttributes = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetAllGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<GetAllGroupMemberAttributesResponse>(r.groupName, r.groupType);
            List<PlayerAndAttributes> list = new List<PlayerAndAttributes>();
            foreach (string id in MembersOf(g, r.playerIds)) list.Add(MemberWithAttributes(g, id, null));
            int size = r.memberSize > 0 ? r.memberSize : Math.Max(1, list.Count);
            return new GetAllGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, pageIndex = r.pageIndex, memberSize = size, totalPages = Pages(list.Count, size), totalMemberSize = g.members.Count, membersWithAllAttributes = Page(list, r.pageIndex * size, size) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetPaginatedGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<GetPaginatedGroupMemberAttributesResponse>(r.groupName, r.groupType);
            List<PlayerAndAttributes> list = new List<PlayerAndAttributes>();
            foreach (string id in g.members) list.Add(MemberWithAttributes(g, id, r.attributeNames));
            int size = r.pageSize > 0 ? r.pageSize : Math.Max(1, list.Count);
            return new GetPaginatedGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, totalSize = list.Count, totalPages = Pages(list.Count, size), playersAndAttributes = Page(list, r.pageNumber * size, size) };
        }

        List<PlayerInfo> DeleteMemberAttributes(Group g, List<string> playerIds, List<string> names)
        {
            List<PlayerInfo> members = new List<PlayerInfo>();
            foreach (string id in MembersOf(g, playerIds))
            {
                Dictionary<string, object> attributes = MemberAttributes(g, id);
                if (names == null) attributes.Clear();
                else foreach (string name in names) attributes.Remove(name);
                members.Add(FindPlayer(id).Info);
            }
            return members;
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteMyGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<DeleteMyGroupMemberAttributesResponse>(r.groupName, r.groupType);
            DeleteMemberAttributes(g, new List<string> { peer.playerId }, r.attributeNames ?? new List<string>());
            return new DeleteMyGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, memberInfo = Me(peer).Info };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteAllMyGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<DeleteAllMyGroupMemberAttributesResponse>(r.groupName, r.groupType);
            DeleteMemberAttributes(g, new List<string> { peer.playerId }, null);
            return new DeleteAllMyGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, memberInfo = Me(peer).Info };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<DeleteGroupMemberAttributesResponse>(r.groupName, r.groupType);
            return new DeleteGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, members = DeleteMemberAttributes(g, r.playerIds, r.attributeNames ?? new List<string>()) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteGroupMemberAttributesForAllMembersRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<DeleteGroupMemberAttributesForAllMembersResponse>(r.groupName, r.groupType);
            return new DeleteGroupMemberAttributesForAllMembersResponse { groupName = g.name, groupType = g.type, members = DeleteMemberAttributes(g, null, r.attributeNames ?? new List<string>()) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteAllGroupMemberAttributesRequest r)
        {
            Group g = MyGroup(peer, r.groupName, r.groupType);
            if (g == null) return NoGroup<DeleteAllGroupMemberAttributesResponse>(r.groupName, r.groupType);
            return new DeleteAllGroupMemberAttributesResponse { groupName = g.name, groupType = g.type, members = DeleteMemberAttributes(g, r.playerIds, null) };
        }
    }
}
