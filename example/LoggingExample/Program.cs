// Example of the 001_Logging library: logs a message, an error and a crash (crash.txt in the working directory).
public static class Program
{
    public static void Main()
    {
        Logging.Logger.Log("Logging example: a message");
        Logging.Logger.LogError("Logging example: an error");
        Logging.Logger.LogCrash("Logging example: a crash");
        System.Console.WriteLine("crash.txt: " + System.IO.File.ReadAllText("crash.txt").Trim());
    }
}
