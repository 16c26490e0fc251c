/// <summary>
/// Raised by SROptions when one of its options changed, with the option's property name.
/// </summary>
public delegate void SROptionsPropertyChanged(object sender, string propertyName);
