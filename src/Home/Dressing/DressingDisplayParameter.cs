namespace Home.Dressing
{
    /// <summary>
    /// Parameter passed to the dressing screen: the character to dress.
    /// </summary>
    public class DressingDisplayParameter : TalsaRa.IDisplayChangeParameter
    {
        public string selectedCharacterId
        {
            get;set;
        }
    }
}
