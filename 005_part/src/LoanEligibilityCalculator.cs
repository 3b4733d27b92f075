/*
 * Approves a loan only when it is at most ten times the salary.
 */
namespace CalculatorComponent
{
    public class LoanEligibilityCalculator
    {
        public static bool IsEligible(int salary, int loanAmount)
        {
            // Long arithmetic prevents int overflow for large salaries.
            if (loanAmount > 10L * salary)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
