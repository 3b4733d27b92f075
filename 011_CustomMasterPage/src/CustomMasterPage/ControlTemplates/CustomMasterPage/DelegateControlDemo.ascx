<%@ Control Language="C#" AutoEventWireup="true" Inherits="CustomMasterPage.ControlTemplates.CustomMasterPage.DelegateControlDemo" %>
<div class="delegate-control-demo">Delegate control demo</div>
