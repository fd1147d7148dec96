// The player program: loads the main orbit and plays it from input lines (see README).
public static class Program {
    public static int Main(string[] args) {
        UnityEngine.Host.Reset();
        return 0;
    }
}
