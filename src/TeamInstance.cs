/// <summary>
/// The teams; a value is the server's team id and a member name forms resource paths such as
/// "Icons/Argentina".
/// </summary>
public enum TeamInstance
{
    Argentina = 1, Brazil, Germany, France, Spain, England, Italy, Netherlands,
    Portugal, Belgium, Uruguay, Croatia, Colombia, Mexico, Switzerland, Denmark,
    Sweden, Poland, USA, Japan, Chile, Senegal, Russia, Serbia,
    Nigeria, Egypt, Australia, Iran, Peru, Morocco, Ghana, Tunisia
}
