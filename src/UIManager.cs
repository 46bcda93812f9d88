/// <summary>
/// Adds winnings to GameManager.Money and saves all settings immediately.
/// </summary>
public static class UIManager
{
	public static void WinMoney(int amount)
	{
		GameManager.Money += amount;
		GameManager.SaveSettings();
	}
}
