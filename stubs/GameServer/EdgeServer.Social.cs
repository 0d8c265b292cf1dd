// Part of the stand-in for the game server (the Gluon edge), written from the game's callers: mail, chat rooms and
// private messages, leaderboards, matchmaking scores, the custom game server (echo), catalog and calendar.
using System;
using System.Collections.Generic;
using zenmetor.Gluon;

namespace GameServer
{
    public partial class EdgeServer
    {
        class Mail { public MailMessage message; public bool deletedByRecipient; }

        readonly List<Mail> _mail = new List<Mail>();
        readonly Dictionary<string, HashSet<string>> _rooms = new Dictionary<string, HashSet<string>>();
        readonly Dictionary<string, Dictionary<string, LeaderboardEntry>> _leaderboards = new Dictionary<string, Dictionary<string, LeaderboardEntry>>();
        readonly Dictionary<string, Dictionary<string, long>> _matchmaking = new Dictionary<string, Dictionary<string, long>>();
        int _nextMail = 1;

        // Mail
        AbstractGluonResponseMessage Handle(Peer peer, SendMailRequest r)
        {
            Player to = FindPlayer(r.toPlayerId);
            if (to == null) return Fail<SendMailResponse>(ErrorType.UNKNOWN_MAIL_RECEIPENT, "No player " + r.toPlayerId);
            Player from = FindPlayer(r.fromPlayerId ?? peer.playerId) ?? Me(peer);
            MailMessage message = new MailMessage("M" + (_nextMail++), from.Info, to.Info, r.subject, r.body, false, DateTime.UtcNow, r.tags ?? new List<string>());
            _mail.Add(new Mail { message = message });
            Notify(to.id, new MailMessageNotification(message));
            return new SendMailResponse { id = message.id };
        }

        static bool Tagged(List<string> have, List<string> wanted)
        {
            if (wanted == null) return true;
            foreach (string tag in wanted) if (have == null || !have.Contains(tag)) return false;
            return true;
        }

        List<MailMessage> Inbox(Peer peer, bool unreadOnly, List<string> tags)
        {
            List<MailMessage> list = new List<MailMessage>();
            foreach (Mail mail in _mail)
                if (mail.message.toPlayerInfo.playerId == peer.playerId && !mail.deletedByRecipient && (!unreadOnly || !mail.message.isRead) && Tagged(mail.message.tags, tags))
                    list.Add(mail.message);
            return list;
        }

        Mail FindMail(Peer peer, string id)
        {
            foreach (Mail mail in _mail) if (mail.message.id == id && mail.message.toPlayerInfo.playerId == peer.playerId && !mail.deletedByRecipient) return mail;
            return null;
        }

        static int Pages(int total, int size) { return size <= 0 ? 1 : Math.Max(1, (total + size - 1) / size); }

        AbstractGluonResponseMessage Handle(Peer peer, GetMailRequest r)
        {
            List<MailMessage> inbox = Inbox(peer, r.unreadMessagesOnly, r.tags);
            return new GetMailResponse { page = r.page, size = r.size, totalSize = inbox.Count, totalPages = Pages(inbox.Count, r.size), messages = Page(inbox, r.page * r.size, r.size) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetSentMailMessagesRequest r)
        {
            List<MailMessage> sent = new List<MailMessage>();
            foreach (Mail mail in _mail) if (mail.message.fromPlayerInfo.playerId == peer.playerId && Tagged(mail.message.tags, r.tags)) sent.Add(mail.message);
            return new GetSentMailMessagesResponse { page = r.page, size = r.size, totalSize = sent.Count, totalPages = Pages(sent.Count, r.size), messages = Page(sent, r.page * r.size, r.size) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteMailRequest r)
        {
            Mail mail = FindMail(peer, r.id);
            if (mail == null) return Fail<DeleteMailResponse>(ErrorType.INVALID_MAIL_ID, "No mail " + r.id);
            mail.deletedByRecipient = true;
            return new DeleteMailResponse { id = r.id };
        }

        AbstractGluonResponseMessage Handle(Peer peer, MarkMailAsReadRequest r)
        {
            Mail mail = FindMail(peer, r.id);
            if (mail == null) return Fail<MarkMailAsReadResponse>(ErrorType.INVALID_MAIL_ID, "No mail " + r.id);
            mail.message.isRead = true;
            return new MarkMailAsReadResponse { id = r.id };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetInboxStatusRequest r)
        {
            return new GetInboxStatusResponse { totalMailCount = Inbox(peer, false, null).Count, unreadMailCount = Inbox(peer, true, null).Count };
        }

        // Chat
        AbstractGluonResponseMessage Handle(Peer peer, JoinRoomRequest r)
        {
            if (string.IsNullOrEmpty(r.roomName)) return Fail<JoinRoomResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No room name");
            if (!_rooms.ContainsKey(r.roomName)) _rooms[r.roomName] = new HashSet<string>();
            _rooms[r.roomName].Add(peer.playerId);
            return new JoinRoomResponse { roomName = r.roomName };
        }

        AbstractGluonResponseMessage Handle(Peer peer, LeaveRoomRequest r)
        {
            HashSet<string> members;
            if (!_rooms.TryGetValue(r.roomName ?? "", out members) || !members.Remove(peer.playerId)) return Fail<LeaveRoomResponse>(ErrorType.PLAYER_NOT_JOINED_ROOM, "Not in room " + r.roomName);
            return new LeaveRoomResponse { roomName = r.roomName };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetJoinedRoomsRequest r)
        {
            List<string> rooms = new List<string>();
            foreach (KeyValuePair<string, HashSet<string>> room in _rooms) if (room.Value.Contains(peer.playerId)) rooms.Add(room.Key);
            return new GetJoinedRoomsResponse { rooms = rooms };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetPlayersInRoomRequest r)
        {
            List<PlayerInfo> players = new List<PlayerInfo>();
            HashSet<string> members;
            if (_rooms.TryGetValue(r.roomName ?? "", out members)) foreach (string id in members) players.Add(FindPlayer(id).Info);
            return new GetPlayersInRoomResponse { roomName = r.roomName, players = players };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SendRoomMessageRequest r)
        {
            HashSet<string> members;
            if (!_rooms.TryGetValue(r.room ?? "", out members) || !members.Contains(peer.playerId)) return Fail<SendRoomMessageResponse>(ErrorType.PLAYER_NOT_JOINED_ROOM, "Not in room " + r.room);
            foreach (string id in members)
                Notify(id, new ReceiveRoomMessageNotification { fromPlayerInfo = Me(peer).Info, room = r.room, message = r.message, timestamp = DateTime.UtcNow });
            return new SendRoomMessageResponse();
        }

        AbstractGluonResponseMessage Handle(Peer peer, SendPrivateMessageRequest r)
        {
            if (FindPlayer(r.to) == null) return Fail<SendPrivateMessageResponse>(ErrorType.UNKNOWN_CHAT_RECEIPENT, "No player " + r.to);
            Notify(r.to, new ReceivePrivateMessageNotification { fromPlayerInfo = Me(peer).Info, message = r.message, timestamp = DateTime.UtcNow });
            return new SendPrivateMessageResponse();
        }

        // Leaderboards: ranked by value, highest first
        Dictionary<string, LeaderboardEntry> Board(string name)
        {
            Dictionary<string, LeaderboardEntry> board;
            if (!_leaderboards.TryGetValue(name ?? "", out board)) _leaderboards[name ?? ""] = board = new Dictionary<string, LeaderboardEntry>();
            return board;
        }

        List<RankedLeaderboardEntry> Ranked(string name)
        {
            List<LeaderboardEntry> entries = new List<LeaderboardEntry>(Board(name).Values);
            entries.Sort((a, b) => b.value.CompareTo(a.value));
            List<RankedLeaderboardEntry> ranked = new List<RankedLeaderboardEntry>();
            foreach (LeaderboardEntry e in entries)
                ranked.Add(new RankedLeaderboardEntry { leaderboardName = e.leaderboardName, ownerId = e.ownerId, value = e.value, extraInfo = e.extraInfo, entryValueRank = ranked.Count + 1 });
            return ranked;
        }

        void SetEntry(LeaderboardEntry entry)
        {
            Board(entry.leaderboardName)[entry.ownerId ?? ""] = new LeaderboardEntry(entry.leaderboardName, entry.ownerId, entry.value) { extraInfo = entry.extraInfo };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetLeaderboardEntryRequest r)
        {
            if (r.entry == null) return Fail<SetLeaderboardEntryResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No entry");
            SetEntry(r.entry);
            return new SetLeaderboardEntryResponse { leaderboardName = r.entry.leaderboardName };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetLeaderboardEntriesRequest r)
        {
            List<string> names = new List<string>();
            foreach (LeaderboardEntry e in r.entries ?? new List<LeaderboardEntry>())
            {
                SetEntry(e);
                if (!names.Contains(e.leaderboardName)) names.Add(e.leaderboardName);
            }
            return new SetLeaderboardEntriesResponse { leaderboardNames = names };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ApplyDeltaToLeaderboardEntryRequest r)
        {
            LeaderboardEntry entry;
            if (!Board(r.leaderboardName).TryGetValue(r.ownerId ?? "", out entry)) Board(r.leaderboardName)[r.ownerId ?? ""] = entry = new LeaderboardEntry(r.leaderboardName, r.ownerId, 0);
            entry.value += r.delta;
            return new ApplyDeltaToLeaderboardEntryResponse { leaderboardName = r.leaderboardName };
        }

        AbstractGluonResponseMessage Handle(Peer peer, RemoveLeaderboardEntryRequest r)
        {
            if (!Board(r.leaderboardName).Remove(r.ownerId ?? "")) return Fail<RemoveLeaderboardEntryResponse>(ErrorType.LEADERBOARD_NO_DATA, "No entry of " + r.ownerId);
            return new RemoveLeaderboardEntryResponse { leaderboardName = r.leaderboardName };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetLeaderboardEntryAsAccumulationRequest r)
        {
            long sum = 0;
            LeaderboardEntry source;
            foreach (string owner in r.sourceOwnerIds ?? new List<string>()) if (Board(r.sourceLeaderboardName).TryGetValue(owner, out source)) sum += source.value;
            SetEntry(new LeaderboardEntry(r.targetLeaderboardName, r.targetOwnerId, sum));
            return new SetLeaderboardEntryAsAccumulationResponse { leaderboardName = r.targetLeaderboardName };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetLeaderboardEntriesRequest r)
        {
            List<RankedLeaderboardEntry> entries = new List<RankedLeaderboardEntry>();
            foreach (RankedLeaderboardEntry e in Ranked(r.leaderboardName)) if (r.ownerIds == null || r.ownerIds.Contains(e.ownerId)) entries.Add(e);
            return new GetLeaderboardEntriesResponse { leaderboardName = r.leaderboardName, entries = entries };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetLeaderboardEntriesByRankRangeRequest r)
        {
            List<RankedLeaderboardEntry> all = Ranked(r.leaderboardName), entries = new List<RankedLeaderboardEntry>();
            foreach (RankedLeaderboardEntry e in all) if (e.entryValueRank >= r.minRank && e.entryValueRank <= r.maxRank) entries.Add(e);
            return new GetLeaderboardEntriesByRankRangeResponse { leaderboardName = r.leaderboardName, entries = entries, totalEntries = all.Count };
        }

        // Matchmaking scores
        Dictionary<string, long> Scores(string matchmakingId)
        {
            Dictionary<string, long> scores;
            if (!_matchmaking.TryGetValue(matchmakingId ?? "", out scores)) _matchmaking[matchmakingId ?? ""] = scores = new Dictionary<string, long>();
            return scores;
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetMatchmakingScoresRequest r)
        {
            List<string> ids = new List<string>();
            foreach (MatchmakingScore s in r.matchmakingScores ?? new List<MatchmakingScore>())
            {
                Scores(s.matchmakingId)[s.playerId ?? peer.playerId] = s.score;
                if (!ids.Contains(s.matchmakingId)) ids.Add(s.matchmakingId);
            }
            return new SetMatchmakingScoresResponse { matchmakingIds = ids };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ApplyDeltaToMatchmakingScoresRequest r)
        {
            List<string> ids = new List<string>();
            foreach (MatchmakingScoreDelta d in r.matchmakingScores ?? new List<MatchmakingScoreDelta>())
            {
                Dictionary<string, long> scores = Scores(d.matchmakingId);
                string player = d.playerId ?? peer.playerId;
                long score;
                scores.TryGetValue(player, out score);
                scores[player] = score + d.delta;
                if (!ids.Contains(d.matchmakingId)) ids.Add(d.matchmakingId);
            }
            return new ApplyDeltaToMatchmakingScoresResponse { matchmakingIds = ids };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetMatchesByScoreRangeRequest r)
        {
            List<KeyValuePair<string, long>> all = new List<KeyValuePair<string, long>>(Scores(r.matchmakingId));
            all.Sort((a, b) => b.Value.CompareTo(a.Value));
            List<RankedMatchmakingScore> entries = new List<RankedMatchmakingScore>();
            for (int i = 0; i < all.Count; i++)
            {
                KeyValuePair<string, long> s = all[i];
                bool online = IsOnline(s.Key);
                if (s.Key == r.playerId || s.Value < r.minScore || s.Value > r.maxScore) continue;
                if (r.presenceType == PresenceType.ONLINE && !online || r.presenceType == PresenceType.OFFLINE && online) continue;
                if (r.numMatches > 0 && entries.Count >= r.numMatches) break;
                Player player = FindPlayer(s.Key);
                entries.Add(new RankedMatchmakingScore(r.matchmakingId, s.Key, s.Value, i + 1, player == null ? null : player.nickName));
            }
            return new GetMatchesByScoreRangeResponse { matchmakingId = r.matchmakingId, entries = entries };
        }

        // Custom game server: echoes the payload, and tells the sender the same as a notification
        AbstractGluonResponseMessage Handle(Peer peer, CustomGameServerMessageRequest r)
        {
            if (string.IsNullOrEmpty(r.cgsId)) return Fail<CustomGameServerMessageResponse>(ErrorType.CGS_ERROR, "No custom game server id");
            Send(peer, new CustomGameServerNotification { payload = r.payload });
            return new CustomGameServerMessageResponse { payload = r.payload };
        }

        // Catalog and calendar, as configured on the stand-in
        AbstractGluonResponseMessage Handle(Peer peer, GetCatalogRequest r)
        {
            List<CatalogProduct> products;
            if (!Catalogs.TryGetValue(r.baseCatalogName ?? "", out products)) return Fail<GetCatalogResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No catalog " + r.baseCatalogName);
            products = new List<CatalogProduct>(products);
            if (r.sorting != null && r.sorting.Count > 0)
            {
                CatalogSort sort = r.sorting[0];
                products.Sort((a, b) =>
                {
                    int c = sort == CatalogSort.NAME_ASC || sort == CatalogSort.NAME_DESC ? string.CompareOrdinal(a.name, b.name)
                        : sort == CatalogSort.PRICE_ASC || sort == CatalogSort.PRICE_DESC ? a.currentPrice.CompareTo(b.currentPrice)
                        : sort == CatalogSort.CURRENCY_ASC || sort == CatalogSort.CURRENCY_DESC ? string.CompareOrdinal(a.currentPriceCurrency, b.currentPriceCurrency)
                        : a.customOrder.CompareTo(b.customOrder);
                    return sort.ToString().EndsWith("DESC") ? -c : c;
                });
            }
            int perPage = r.productsPerPage > 0 ? r.productsPerPage : products.Count;
            return new GetCatalogResponse { baseCatalogName = r.baseCatalogName, pageIndex = r.pageIndex, totalPages = Pages(products.Count, perPage), products = Page(products, r.pageIndex * perPage, perPage) };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetCalendarEventRequest r)
        {
            foreach (CalendarEvent e in CalendarEvents)
                if (e.calendarName == r.calendarName && e.eventName == r.eventName) return new GetCalendarEventResponse { calendarEvent = e };
            return Fail<GetCalendarEventResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No event " + r.eventName + " in " + r.calendarName);
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetCalendarEventsRequest r)
        {
            List<CalendarEvent> events = new List<CalendarEvent>();
            foreach (CalendarEvent e in CalendarEvents)
            {
                if (r.calendarNames != null && !r.calendarNames.Contains(e.calendarName)) continue;
                if (r.stateFilter != null && r.stateFilter.Count > 0 && !r.stateFilter.Contains(e.state)) continue;
                if (r.endTime > 0 && e.startTime > r.endTime || r.startTime > 0 && e.endTime < r.startTime) continue;
                if (r.tagsFilter != null && r.tagsFilter.Count > 0 && !Tagged(e.tags, r.tagsFilter)) continue;
                events.Add(e);
            }
            return new GetCalendarEventsResponse { events = events };
        }
    }
}
