namespace CompilerGenerated
{
	// The check that KeyboardEntry asks of each typed character.
	public delegate bool cg(string Character);
}
