/*
 * Tallies listing outcomes and can fold another tally into this one.
 */
namespace OMS.Models.Shared.Ecommerce
{
    public class CreateListingsResult
    {
        public int Created { get; set; }
        public int Updated { get; set; }
        public int Queued { get; set; }
        public int Unchanged { get; set; }

        public int Total => Created + Updated + Queued + Unchanged;

        public void Add(CreateListingsResult other)
        {
            // A null argument is ignored; otherwise each counter adds in, so Created 2 plus
            // another's 3 gives 5.
            if (other == null) return;
            Created += other.Created;
            Updated += other.Updated;
            Queued += other.Queued;
            Unchanged += other.Unchanged;
        }
    }
}
