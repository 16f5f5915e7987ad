<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Modify.aspx.cs" Inherits="UI.Authorized.Web.FrmPayAuth.Modify" %>
<%@ Import Namespace="MyLibrary" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <meta charset="utf-8">
  <title>繳回</title>
  <script>
    window.onload = function () {
      if (document.getElementById('editDiv'))
        document.querySelectorAll('#GridView1 tr + tr').forEach(function (row) {
          row.onclick = function () {
            var cells = row.getElementsByTagName('span');
            ['txttsbReceiveSeq', 'txttsbReceiveDate', 'txttsbReceiveMoney'].forEach(function (id, j) { document.getElementById(id).value = cells[j].innerHTML; });
          };
        });
    };
  </script>
</head>
<body>
  <form id="form1" runat="server">
    <asp:FormView ID="FormView1" runat="server"><ItemTemplate>
      決行日期 <asp:TextBox ID="txttsbDecideDate" runat="server" Text='<%# ((DateTime)Eval("tsbDecideDate")).ToRocDate() %>' />
      受款人 <asp:TextBox ID="txttsbPayeeName" runat="server" Text='<%# Eval("tsbPayeeName") %>' />
      <asp:Label ID="labtsbFeeName" runat="server" /> <asp:TextBox ID="txttsbMoney" runat="server" Text='<%# Eval("tsbMoney") %>' />
    </ItemTemplate></asp:FormView>
    <div id="editDiv" runat="server">
      序號 <asp:TextBox ID="txttsbReceiveSeq" runat="server" />
      繳回日期 <asp:TextBox ID="txttsbReceiveDate" runat="server" />
      繳回金額 <asp:TextBox ID="txttsbReceiveMoney" runat="server" />
      <asp:Button ID="btnAddDtl" runat="server" Text="新增" OnClick="btnAddDtl_Click" />
      <asp:Button ID="btnModifyDtl" runat="server" Text="修改" OnClick="btnModifyDtl_Click" />
      <asp:Button ID="btnDeleteDtl" runat="server" Text="移除" OnClick="btnDeleteDtl_Click" />
    </div>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
      <Columns>
        <asp:TemplateField HeaderText="序號"><ItemTemplate><asp:Label ID="lbltsbReceiveSeq" runat="server" Text='<%# Eval("tsbReceiveSeq") %>' /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="繳回日期"><ItemTemplate><asp:Label ID="lbltsbReceiveDate" runat="server" Text='<%# ((DateTime)Eval("tsbReceiveDate")).ToRocDate() %>' /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="繳回金額"><ItemTemplate><asp:Label ID="lbltsbReceiveMoney" runat="server" Text='<%# Eval("tsbReceiveMoney") %>' /></ItemTemplate></asp:TemplateField>
      </Columns>
    </asp:GridView>
    <asp:Button ID="btnDelete" runat="server" Text="刪除" OnClick="btnDel_Click" />
    <asp:Button ID="btnSave" runat="server" Text="儲存" OnClick="btnSave_Click" />
    <asp:Button ID="btnClose" runat="server" Text="關閉" OnClientClick="parent.closeDlg(); return false;" />
  </form>
</body>
</html>
