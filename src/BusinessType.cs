public enum BusinessType
{
    Shop,
    Office,
    Industry,
}
