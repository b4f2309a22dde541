namespace OMS.Models.Shared.Dictionaries.CheckBoxList
{
    /// <summary>
    /// An option of a list to choose from: its text, the value it stands for and whether it is
    /// chosen.
    /// </summary>
    public class CheckListItem
    {
        public string Name { get; set; }

        public object Value { get; set; }

        public bool Checked { get; set; }
    }
}
