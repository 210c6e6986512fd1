<%@ Application Language="C#" Inherits="Logistics.Global" %>
