/*
 * A vote record pairing a RatingVoteType with a story id, both settable.
 */
namespace gs.rating {
	public class RatingVote {
		public RatingVoteType VoteType { get; set; }
		public string StoryId { get; set; }
	}
}
