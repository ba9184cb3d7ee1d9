// Prints each command-line argument as "EXPRESSION = RESULT".
// With "--deg" first, the rest are evaluated in degrees.
using EvaluateExpression;

bool degrees = args.Length > 0 && args[0] == "--deg";

foreach (string expression in degrees ? args[1..] : args)
{
    string result = degrees ? Calculate.Out(expression, false) : Calculate.Out(expression);
    System.Console.WriteLine(expression + " = " + result);
}
