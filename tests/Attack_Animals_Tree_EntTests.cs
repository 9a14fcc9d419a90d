/*
 * Runs the Skeleton's shared checks against the Tree Ent: the mirrored fight ending in sound_clip8
 * at death, the stomp after a single swing, and facing left.
 */
using Xunit;

public class Attack_Animals_Tree_EntTests : Host
{
	[Fact]
	public void Master_chases_hits_stomps_and_dies_while_the_client_copy_mirrors_it() => Attack_Animals_SkeletonTests.Fight(typeof(Attack_Animals_Tree_Ent), "sound_clip8");

	[Fact]
	public void Only_a_single_swing_is_followed_by_the_stomp() => Attack_Animals_SkeletonTests.SingleSwingStomps(typeof(Attack_Animals_Tree_Ent));

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_swing_begins() => FacesOnItsLeft(typeof(Attack_Animals_Tree_Ent));
}
