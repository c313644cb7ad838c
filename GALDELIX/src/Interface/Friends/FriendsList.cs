using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GALDELIX.Interface.Friends
{
    /// <summary>
    /// The list a FriendsPage shows: its id ("_all", "_online", ... or a list's number), which the
    /// page compares and hands to the API as a string, and the friends loaded into it so far,
    /// which the search goes through. A list set from an id starts with no friends.
    /// </summary>
    public sealed class FriendsList : IEnumerable<JToken>
    {
        private readonly string id;
        private readonly List<JToken> friends = new List<JToken>();

        public FriendsList(string id)
        {
            this.id = id;
        }

        /// <summary>
        /// A character of the id, as the id's own indexer gives it.
        /// </summary>
        public char this[int index]
        {
            get { return id[index]; }
        }

        /// <summary>
        /// Takes in friends as their page of the list comes.
        /// </summary>
        public void AddRange(IEnumerable<JToken> loaded)
        {
            friends.AddRange(loaded);
        }

        /// <summary>
        /// Drops the friend with this id, whose row has left the list.
        /// </summary>
        public void Remove(string user_id)
        {
            friends.RemoveAll(f => (string)f["id"] == user_id);
        }

        public static implicit operator FriendsList(string id)
        {
            return id == null ? null : new FriendsList(id);
        }

        public static implicit operator string(FriendsList list)
        {
            return list?.id;
        }

        public override string ToString()
        {
            return id;
        }

        public IEnumerator<JToken> GetEnumerator()
        {
            return friends.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
