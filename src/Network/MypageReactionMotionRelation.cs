/*
 * Key pairing an idle motion id with a reaction type. Equals and GetHashCode both use exactly
 * these two fields, so equal pairs hash alike and work as dictionary keys. The class also
 * implements IEqualityComparer by passing two objects to the same comparison.
 */
namespace Network
{
    public class MypageReactionMotionRelation : System.Collections.IEqualityComparer
    {
        /// <summary>
        /// Public, mutable fields. Changing one after the object is used as a key changes its hash.
        /// </summary>
        public string idleMotionId;
        public GameEnum.MypageReactionType reactionType;

        public MypageReactionMotionRelation(string idleMotionId, GameEnum.MypageReactionType reactionType)
        {
            this.idleMotionId = idleMotionId;
            this.reactionType = reactionType;
        }


        public override bool Equals(object obj)
        {
            // The direct cast throws for an object of another type, and a null argument fails when
            // its fields are read.
            MypageReactionMotionRelation rel = (MypageReactionMotionRelation)obj;

            if (rel.idleMotionId == idleMotionId && rel.reactionType == reactionType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // A null idle motion id contributes 0 and the reaction type's hash is XORed in,
            // covering the same fields as Equals.
            int hashCode = idleMotionId != null ? idleMotionId.GetHashCode() : 0;
            hashCode ^= reactionType.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// new hides the static object.Equals(object, object) to provide the IEqualityComparer
        /// comparison.
        /// </summary>
        public new bool Equals(object obj, object obj2)
        {
            MypageReactionMotionRelation rel = (MypageReactionMotionRelation)obj;
            MypageReactionMotionRelation rel2 = (MypageReactionMotionRelation)obj2;

            if (rel.idleMotionId == rel2.idleMotionId && rel.reactionType == rel2.reactionType)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Relies on the argument's own GetHashCode override.
        /// </summary>
        public int GetHashCode(object obj)
        {
            return obj.GetHashCode();
        }
    }
}
