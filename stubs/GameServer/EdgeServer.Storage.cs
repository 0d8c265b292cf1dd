// Part of the stand-in for the game server (the Gluon edge), written from the game's callers: document storage
// and the escrow queue of items.
using System;
using System.Collections.Generic;
using zenmetor.Gluon;

namespace GameServer
{
    public partial class EdgeServer
    {
        class Claim { public string accountKey; public List<EscrowItem> items; }

        readonly Dictionary<string, Document> _documents = new Dictionary<string, Document>();
        readonly Dictionary<string, List<EscrowItem>> _escrow = new Dictionary<string, List<EscrowItem>>();
        readonly Dictionary<string, Claim> _claims = new Dictionary<string, Claim>();
        int _nextDocument = 1;

        // Documents
        bool Mine(Peer peer, Document d) { return d.ownerType != DocumentOwnerType.PLAYER || d.ownerId == peer.playerId; }

        static bool SameTags(List<string> a, List<string> b)
        {
            return Tagged(a, b) && Tagged(b, a);
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetDocumentRequest r)
        {
            string owner = r.ownerType == DocumentOwnerType.PLAYER ? (r.ownerId ?? peer.playerId) : r.ownerId;
            Document existing = null;
            foreach (Document d in _documents.Values) if (d.ownerType == r.ownerType && d.ownerId == owner && SameTags(d.tags ?? new List<string>(), r.tags ?? new List<string>())) existing = d;
            if (existing != null)
            {
                if (r.existingDocumentMode == ExistingDocumentMode.ABORT) return Fail<SetDocumentResponse>(ErrorType.FILE_EXISTS, "A document with these tags exists: " + existing.id);
                if (r.existingDocumentMode == ExistingDocumentMode.IGNORE) return new SetDocumentResponse { documentId = existing.id };
                if (r.existingDocumentMode == ExistingDocumentMode.REPLACE) _documents.Remove(existing.id);
                else
                {
                    existing.data = r.data;
                    return new SetDocumentResponse { documentId = existing.id };
                }
            }
            Document document = new Document { id = "D" + (_nextDocument++), ownerType = r.ownerType, ownerId = owner, tags = r.tags ?? new List<string>(), data = r.data ?? new byte[0], startDate = DateTime.UtcNow, endDate = DateTime.UtcNow.AddYears(100), expires = DateTime.UtcNow.AddYears(100) };
            _documents[document.id] = document;
            return new SetDocumentResponse { documentId = document.id };
        }

        AbstractGluonResponseMessage Handle(Peer peer, SetDocumentByIdRequest r)
        {
            Document d;
            if (r.documentId == null || !_documents.TryGetValue(r.documentId, out d) || !Mine(peer, d)) return Fail<SetDocumentByIdResponse>(ErrorType.FILE_NOT_FOUND, "No document " + r.documentId);
            if (r.data != null) d.data = r.data;
            if (r.tags != null) d.tags = r.tags;
            return new SetDocumentByIdResponse { documentId = d.id };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetDocumentByIdRequest r)
        {
            Document d;
            if (r.documentId == null || !_documents.TryGetValue(r.documentId, out d)) return Fail<GetDocumentByIdResponse>(ErrorType.FILE_NOT_FOUND, "No document " + r.documentId);
            return new GetDocumentByIdResponse { document = d };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetDocumentsRequest r)
        {
            string owner = r.ownerType == DocumentOwnerType.PLAYER ? (r.ownerId ?? peer.playerId) : r.ownerId;
            List<Document> list = new List<Document>();
            foreach (Document d in _documents.Values) if (d.ownerType == r.ownerType && d.ownerId == owner && Tagged(d.tags, r.tags)) list.Add(d);
            return new GetDocumentsResponse { documents = list };
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteDocumentByIdRequest r)
        {
            Document d;
            if (r.documentId == null || !_documents.TryGetValue(r.documentId, out d) || !Mine(peer, d)) return Fail<DeleteDocumentByIdResponse>(ErrorType.FILE_NOT_FOUND, "No document " + r.documentId);
            _documents.Remove(d.id);
            return new DeleteDocumentByIdResponse();
        }

        AbstractGluonResponseMessage Handle(Peer peer, DeleteDocumentsRequest r)
        {
            List<string> ids = new List<string>();
            foreach (Document d in _documents.Values) if (d.ownerType == DocumentOwnerType.PLAYER && d.ownerId == peer.playerId && Tagged(d.tags, r.tags)) ids.Add(d.id);
            foreach (string id in ids) _documents.Remove(id);
            return new DeleteDocumentsResponse();
        }

        // Escrow: items queued for an account, claimed in a begin / commit (or rollback) pair
        List<EscrowItem> Queue(EscrowAccount account)
        {
            string key = account.ownerType + "/" + account.ownerId;
            List<EscrowItem> items;
            if (!_escrow.TryGetValue(key, out items)) _escrow[key] = items = new List<EscrowItem>();
            return items;
        }

        AbstractGluonResponseMessage Handle(Peer peer, AddQueuedItemsRequest r)
        {
            if (r.account == null) return Fail<AddQueuedItemsResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No account");
            List<EscrowItem> queue = Queue(r.account);
            if (queue.Count + (r.items == null ? 0 : r.items.Count) > 1000) return Fail<AddQueuedItemsResponse>(ErrorType.QUEUE_FULL, "The queue is full");
            List<string> ids = new List<string>();
            foreach (EscrowItem item in r.items ?? new List<EscrowItem>())
            {
                if (string.IsNullOrEmpty(item.id)) item.id = Guid.NewGuid().ToString("N");
                queue.Add(item);
                ids.Add(item.id);
            }
            return new AddQueuedItemsResponse { account = r.account, itemIds = ids };
        }

        AbstractGluonResponseMessage Handle(Peer peer, GetQueuedItemsRequest r)
        {
            if (r.account == null) return Fail<GetQueuedItemsResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No account");
            List<EscrowItem> items = new List<EscrowItem>();
            foreach (EscrowItem item in Queue(r.account)) if (item.expirationDate > DateTime.Now) items.Add(item);
            return new GetQueuedItemsResponse { account = r.account, items = items };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ClaimQueuedItemsBeginRequest r)
        {
            if (r.account == null) return Fail<ClaimQueuedItemsBeginResponse>(ErrorType.INVALID_REQUEST_PARAMETERS, "No account");
            List<EscrowItem> queue = Queue(r.account), claimed = new List<EscrowItem>();
            foreach (EscrowItem item in queue.ToArray())
                if (r.itemIds == null || r.itemIds.Count == 0 || r.itemIds.Contains(item.id)) { claimed.Add(item); queue.Remove(item); }
            if (claimed.Count == 0) return Fail<ClaimQueuedItemsBeginResponse>(ErrorType.ITEMS_NOT_AVAILABLE, "Nothing to claim");
            string claimId = Guid.NewGuid().ToString("N");
            _claims[claimId] = new Claim { accountKey = r.account.ownerType + "/" + r.account.ownerId, items = claimed };
            return new ClaimQueuedItemsBeginResponse { claimId = claimId, items = claimed };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ClaimQueuedItemsCommitRequest r)
        {
            if (r.claimId == null || !_claims.Remove(r.claimId)) return Fail<ClaimQueuedItemsCommitResponse>(ErrorType.ITEMS_NOT_AVAILABLE, "No claim " + r.claimId);
            return new ClaimQueuedItemsCommitResponse { claimId = r.claimId };
        }

        AbstractGluonResponseMessage Handle(Peer peer, ClaimQueuedItemsRollbackRequest r)
        {
            Claim claim;
            if (r.claimId == null || !_claims.TryGetValue(r.claimId, out claim)) return Fail<ClaimQueuedItemsRollbackResponse>(ErrorType.ITEMS_NOT_AVAILABLE, "No claim " + r.claimId);
            _claims.Remove(r.claimId);
            _escrow[claim.accountKey].AddRange(claim.items);
            return new ClaimQueuedItemsRollbackResponse { claimId = r.claimId };
        }
    }
}
