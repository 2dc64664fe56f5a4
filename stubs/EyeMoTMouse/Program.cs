// Stand-in for the external gaze-mouse program that Exe_Awake starts; it speaks the line protocol and moves no real pointer.
using System;

static class Program
{
    static void Main(string[] args)
    {
        Console.Out.WriteLine("StartUp");
        Console.Out.Flush();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            switch (line.Trim())
            {
                case "mouse_on": Console.Out.WriteLine("0"); break;
                case "mouse_off": Console.Out.WriteLine("1"); break;
                case "exit": return;
            }
            Console.Out.Flush();
        }
    }
}
