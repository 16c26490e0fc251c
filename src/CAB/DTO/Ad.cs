using System;

namespace CAB.DTO
{
    /// <summary>
    /// An ad of the (discontinued) cross-promotion, as the SDK answers it in JSON.
    /// </summary>
    [Serializable]
    public class Ad
    {
    }

    /// <summary>
    /// Several ads in one answer.
    /// </summary>
    [Serializable]
    public class Ads
    {
        public Ad[] results;
    }
}
