<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ajax01.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.ajax01" %>
