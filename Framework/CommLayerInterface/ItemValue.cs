namespace CommLayerInterface
{
    /// <summary>
    /// A setting, or a choice offered by one: its name, its value, the settings below it, and the
    /// item chosen among them.
    /// </summary>
    public class ItemValue
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public ItemValue[] Items { get; set; }

        public ItemValue ChosenValue { get; set; }
    }
}
