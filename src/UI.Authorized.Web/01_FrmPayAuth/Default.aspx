<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.Authorized.Web.FrmPayAuth.Default" %>
<%@ Import Namespace="MyLibrary" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <meta charset="utf-8">
  <title>繳回作業</title>
  <script>
    function $id(id) { return document.getElementById(id); }
    function openDlg(formStatus, link) {
      var keys = link.parentNode.getElementsByTagName('input')[0].value;
      $id('dlgFrame').src = 'Modify.aspx?FormStatus=' + formStatus + '&tsbKind=' + JSON.parse(keys).tsbKind + '&Keys=' + encodeURIComponent(keys);
      $id('dlg').style.display = 'block';
      return false;
    }
    function closeDlg() { $id('dlg').style.display = 'none'; }
    function closeDlgAndRefresh(msg, btnId) { closeDlg(); alert(msg); $id(btnId).click(); }
    function upCallBack() {
      var html = '';
      for (var i = 0; i < $id('hdfItemsCount').value / $id('hdfPageSize').value; i++)
        html += ' <a href="javascript:$id(\'hdfPageIndex\').value = ' + i + '; $id(\'btnPage\').click()">' + (i + 1) + '</a>';
      $id('divPagination').innerHTML = html;
    }
    window.onload = upCallBack;
  </script>
</head>
<body>
  <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:ObjectDataSource ID="ODS_codDepartName" runat="server" TypeName="ShareController.Controller.DepartController" SelectMethod="GetList" />
    <input type="hidden" id="hdfMenuID" runat="server" />
    <asp:Panel ID="pnlSearch" runat="server">
      決行日期 <asp:TextBox ID="txttsbDecideDate" runat="server" />
      申請文號 <asp:TextBox ID="txttsbApplyWordNum" runat="server" />
      單位 <asp:DropDownList ID="ddltsbWorkUnitNo" runat="server" DataSourceID="ODS_codDepartName" DataTextField="Text" DataValueField="Value" AppendDataBoundItems="true"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
      承辦人 <asp:TextBox ID="txttsbWorkUserNo" runat="server" />
      類別 <asp:DropDownList ID="ddltsbKind" runat="server"><asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="1" Selected="True">預撥</asp:ListItem><asp:ListItem Value="2">核銷</asp:ListItem></asp:DropDownList>
      計畫代碼 <asp:DropDownList ID="ddltsbPlanCode" runat="server" DataTextField="Text" DataValueField="Value" AppendDataBoundItems="true"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
      受託/補助名稱 <asp:TextBox ID="txttsbTrustSubsidyName" runat="server" />
      受款人 <asp:TextBox ID="txttsbPayeeName" runat="server" />
      <asp:Button ID="btnSearch" runat="server" Text="查詢" OnClick="btnSearch_Click" OnClientClick="$id('hdfPageIndex').value = 0" />
      <asp:Button ID="btnSearchClear" runat="server" Text="清除" OnClick="btnSearchClear_Click" />
    </asp:Panel>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="查無資料">
      <Columns>
        <asp:TemplateField><ItemTemplate>
          <a href="#" onclick="return openDlg('Update', this)">繳回</a>
          <a href="#" onclick="return openDlg('Delete', this)">刪除</a>
          <a href="#" onclick="return openDlg('Display', this)">檢視</a>
          <input type="hidden" value="<%# HttpUtility.HtmlAttributeEncode(Newtonsoft.Json.JsonConvert.SerializeObject(Container.DataItem)) %>" />
        </ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="決行日期"><ItemTemplate><%# ((DateTime)Eval("tsbDecideDate")).ToRocDate() %></ItemTemplate></asp:TemplateField>
        <asp:BoundField HeaderText="申請文號" DataField="tsbApplyWordNum" />
        <asp:BoundField HeaderText="受託/補助名稱" DataField="tsbTrustSubsidyName" />
        <asp:BoundField HeaderText="受款人" DataField="tsbPayeeName" />
        <asp:BoundField HeaderText="金額" DataField="tsbMoney" />
      </Columns>
    </asp:GridView>
    <asp:HiddenField ID="hdfPageIndex" runat="server" />
    <asp:HiddenField ID="hdfPageSize" runat="server" />
    <asp:HiddenField ID="hdfItemsCount" runat="server" />
    <asp:Panel ID="divPagination" runat="server" />
    <asp:Button ID="btnPage" runat="server" OnClick="btnPage_Click" style="display: none" />
    <div id="dlg" style="display: none; position: fixed; inset: 5%; background: #fff">
      <iframe id="dlgFrame" style="width: 100%; height: 100%"></iframe>
    </div>
  </form>
</body>
</html>
