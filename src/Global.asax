<%@ Application Inherits="Tickets.MvcApplication" Language="C#" %>
