<%@ Page Language="C#" AutoEventWireup="true" Inherits="CustomSolutionValidator.Layouts.CustomSolutionValidator.CustomValidationError" %>
<html>
<head><title>Solution Validation Error</title></head>
<body>
    <h1>Solution Validation Error</h1>
    <p>The solution package was refused by the Custom Solution Validator.</p>
</body>
</html>
