namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// Where a payment tender was taken: the location's id and name.
    /// </summary>
    public struct StoreLocationDto
    {
        public StoreLocationDto(long id, string name)
        {
            Id = id;
            Name = name;
        }

        public long Id { get; set; }

        public string Name { get; set; }

        public override string ToString() => Name;
    }
}
