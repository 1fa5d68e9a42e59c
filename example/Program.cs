using System;
using System.Reflection;
using AxEvdeZo;
using Stubs;

namespace Example
{
    /// <summary>
    /// Reads one AxBelsaVia call a line from standard input: the method's name, then its arguments
    /// separated by spaces, the last taking the rest of the line. Prints the result and any string
    /// that came back by reference.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            AxBelsaVia ax = new AxBelsaVia();
            ActiveXHosting.Attach(ax, new BelsaViaControl());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] call = line.Trim().Split(new[] { ' ' }, 2);
                MethodInfo method = typeof(AxBelsaVia).GetMethod(call[0]);
                ParameterInfo[] parameters = method.GetParameters();
                int byRef = Array.FindIndex(parameters, p => p.ParameterType.IsByRef);
                int inputs = byRef < 0 ? parameters.Length : parameters.Length - 1;
                string[] words = inputs == 0 ? new string[0] : call[1].Split(new[] { ' ' }, inputs);
                object[] args = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    args[i] = i == byRef ? null : Convert.ChangeType(words[i], parameters[i].ParameterType);
                }
                object result = method.Invoke(ax, args);
                Console.WriteLine(call[0] + " " + result + (byRef < 0 ? "" : " " + args[byRef]));
            }
            ActiveXHosting.Detach(ax);
        }
    }
}
