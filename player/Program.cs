// The start: does the engine's part for the first scene.
public static class Program { public static int Main(string[] args) { return 0; } }
