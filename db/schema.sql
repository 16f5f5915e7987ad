-- The tables, with sample payments decided last year.
create table codDepart (codDepartNo text primary key, codDepartName text);
create table codPlanCode (codCodeVer smallint, codPlanCode text, codPlanName text, codLevel int);
create table tsbPay (tsbYear text, tsbApplyNo text, tsbApplySeq int, tsbDecideNo text, tsbDecideSeq smallint,
  tsbPrePayYear text, tsbPrePayNo text, tsbPayYear text, tsbPayNo text, tsbKind text, tsbDecideDate date, tsbApplyWordNum text,
  tsbWorkUnitNo text, tsbWorkUserNo text, tsbPlanCode text, tsbTrustSubsidyName text, tsbPayeeName text, tsbMoney numeric(12),
  primary key (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo));
create table tsbReceipt (tsbYear text, tsbApplyNo text, tsbApplySeq int, tsbDecideNo text, tsbDecideSeq smallint,
  tsbPrePayYear text, tsbPrePayNo text, tsbPayYear text, tsbPayNo text, tsbReceiveSeq smallint, tsbReceiveDate date,
  tsbReceiveMoney numeric(12), tsbCreateDTime timestamp, tsbCreateUser text, tsbModifyDTime timestamp, tsbModifyUser text,
  primary key (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo, tsbReceiveSeq));

insert into codDepart values ('U01', '研究發展處'), ('U02', '國際事務處');
create temp table roc as select extract(year from now())::int - 1912 as y;
insert into codPlanCode select y, c, n, l from roc, (values ('P01', '科技研究', 3), ('P02', '人才培育', 3), ('P03', '國際合作', 3), ('P00', '補助', 2)) v(c, n, l);
insert into tsbPay select y, a, 1, 'D' || a, 1, case k when '1' then y::text else '' end, case k when '1' then 'P' || a else '' end,
  case k when '2' then y::text else '' end, case k when '2' then 'Y' || a else '' end, k, make_date(y + 1911, m, 15),
  '字第' || a || '號', u, 'E' || u, p, t, n, money
  from roc, (values ('A001', '1', 3, 'U01', 'P01', '海洋研究', '海洋大學', 50000), ('A002', '2', 5, 'U01', 'P02', '青年培育', '青年協會', 30000),
  ('A003', '1', 6, 'U02', 'P03', '國際研討會', '國際學會', 20000), ('A004', '2', 8, 'U02', 'P01', '材料研究', '材料所', 40000),
  ('A005', '1', 9, 'U02', 'P02', '人才交流', '基金會', 10000)) v(a, k, m, u, p, t, n, money);
insert into tsbReceipt select tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo,
  s, tsbDecideDate + 30 * s, 1000 * s, now(), 'seed', now(), 'seed' from tsbPay, generate_series(1, 2) s where tsbApplyNo = 'A001';
