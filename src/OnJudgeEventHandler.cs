namespace SyvoNo.Triglav
{
	/// <summary>
	/// Raised by Judgement after an attack; the attacker is null for damage that has no attacker.
	/// </summary>
	public delegate void OnJudgeEventHandler(CommonStats attacker, CommonStats defender);
}
