<%@ Application Codebehind="Global.asax.cs" Inherits="PAY.Web.MvcApplication" Language="C#" %>
