/*
 * Row/section position compared by value, so it can be used as a key in hashed collections.
 */
namespace Common.Models
{
    public class ScrolledIndexPathModel
    {
        public int Row { get; set; }
        public int Section { get; set; }

        public ScrolledIndexPathModel(int row, int section)
        {
            Row = row;
            Section = section;
        }
        
        public override bool Equals(object obj)
        {
            if (obj is ScrolledIndexPathModel indexPath)
                return indexPath.Row == Row && indexPath.Section == Section;
            
            return false;
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is Row ^ (Section * 397), and an
            // int's hash is its own value; Row 2, Section 1 gives 2 ^ 397 = 399.
            return Row.GetHashCode() ^ Section.GetHashCode() * 397;
        }
    }
}
