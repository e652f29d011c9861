<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ajax02.aspx.cs" Inherits="Pay.Web.FrmPay_tsbPay.ajax02" %>
