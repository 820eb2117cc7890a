/** Values that the scripts share across levels. **/

public class ApplicationVariables
{
	public static int m_difficulty; // 0 : easy, 1 : normal, 2 : hard
	public static bool m_bShowBackButton;
	public static int m_adsResult; // 0 : finished, 1 : skipped, 2 : failed
}
