namespace TalsaRa
{
}
