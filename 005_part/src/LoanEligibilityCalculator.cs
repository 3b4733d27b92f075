namespace CalculatorComponent
{
    public class LoanEligibilityCalculator
    {
        public static bool IsEligible(int salary, int loanAmount)
        {
            if (loanAmount / salary > 10)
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
