namespace TorneMex
{
    /// <summary>
    /// Base of the effects a device carries. Callers tell the effects apart by Name, for example
    /// "Eq", "SonicFocus", "Andrea", "MaxxAudio", "ToneControl" or "SRS". The kind, effect ID and
    /// order identify the effect to the driver; only the name is used here.
    /// </summary>
    public class IDTAPO
    {
        private string _Name;

        internal IDTAPO(int Kind, int EffectID, int Order, string Name)
        {
            _Name = Name;
        }

        public string Name
        {
            get
            {
                return _Name;
            }
        }
    }
}
