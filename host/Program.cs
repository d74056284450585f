/*
 * Reads commands from standard input until quit is sent or input ends, printing each answer on its
 * own line.
 */
using System;

// 宿主示例: 从标准输入逐行读命令, 打印每条命令的回答
public static class Program
{
    public static void Main()
    {
        HostCommands host = new HostCommands();
        string line;
        while (!host.IsQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(host.Execute(line));
        }
    }
}
