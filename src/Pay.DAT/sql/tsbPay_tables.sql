-- tsbPay database: the tables that Pay.DAT, Pay.Repository and the tsbPay pages read and write.
-- Keys are the ones the statements update, delete and join on. Money is money, flags char(1).

-- 會簽 (applications)
CREATE TABLE tsbApply (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbTSBYear int NULL,
    tsbTrustSubsidyName nvarchar(200) NULL,
    tsbKindNum varchar(10) NULL,
    tsbPlanCode varchar(20) NULL,
    tsbBgtYear int NULL,
    tsbBgtMonth int NULL,
    tsbBgtUnitNo varchar(10) NULL,
    tsbApplyWordNum varchar(10) NOT NULL,
    tsbLastApplyWordNum varchar(10) NULL,
    tsbMarkDate datetime NULL,
    tsbMarkUnitNo varchar(10) NULL,
    tsbMarkUserNo nvarchar(20) NULL,
    tsbWorkUnitNo varchar(10) NULL,
    tsbWorkUserNo nvarchar(20) NULL,
    tsbMoney money NULL,
    tsbMemo nvarchar(250) NULL,
    tsbSubMemo nvarchar(250) NULL,
    tsbCreateDTime datetime NULL,
    tsbCreateUser nvarchar(20) NULL,
    tsbModifyDTime datetime NULL,
    tsbModifyUser nvarchar(20) NULL,
    tsbPassFlag char(1) NULL,
    tsbPassDTime datetime NULL,
    tsbPassUser nvarchar(20) NULL,
    IsTransfer char(1) NULL,
    IsInterest char(1) NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo),
    UNIQUE (tsbYear, tsbApplyWordNum)
);

-- 核定 (decisions)
CREATE TABLE tsbDecide (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbDecideDate datetime NULL,
    tsbMarkUnitNo varchar(10) NULL,
    tsbMarkUserNo nvarchar(20) NULL,
    tsbWorkUnitNo varchar(10) NULL,
    tsbWorkUserNo nvarchar(20) NULL,
    tsbMoney money NULL,
    tsbMemo nvarchar(250) NULL,
    tsbSubMemo nvarchar(250) NULL,
    tsbCreateDTime datetime NULL,
    tsbCreateUser nvarchar(20) NULL,
    tsbModifyDTime datetime NULL,
    tsbModifyUser nvarchar(20) NULL,
    tsbPassFlag char(1) NULL,
    tsbPassDTime datetime NULL,
    tsbPassUser nvarchar(20) NULL,
    tsbDecideFlag char(1) NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbDecideNo)
);

-- 核定明細 (decision details)
CREATE TABLE tsbDecideDtl (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbApplySeq int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbDecideSeq int NOT NULL,
    tsbBgtKind varchar(10) NULL,
    tsbBgtYear int NULL,
    tsbBgtMonth int NULL,
    tsbPayeeKind varchar(10) NULL,
    tsbPayeeNo varchar(20) NULL,
    tsbPayeeName nvarchar(100) NULL,
    tsbOutlayYear int NULL,
    tsbOutlayCode varchar(20) NULL,
    tsbBgtSourceCode varchar(10) NULL,
    tsbAccKind varchar(10) NULL,
    tsbBizCode varchar(20) NULL,
    tsbMoney money NULL,
    tsbMoney1 money NULL,
    tsbMoneyTotal money NULL,
    tsbMemo nvarchar(250) NULL,
    tsbContractDTime datetime NULL,
    tsbPlanCode varchar(20) NULL,
    tsbBgtDepCode varchar(10) NULL,
    tsbHostName nvarchar(100) NULL,
    tsbCaseKind varchar(10) NULL,
    tsbContractMoney money NULL,
    inspect char(1) NULL,
    acmNo1 int NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq)
);

-- 核銷 (payments)
CREATE TABLE tsbPay (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbPayYear int NOT NULL,
    tsbPayNo int NOT NULL,
    tspPayMonth int NULL,
    tspPayDay int NULL,
    tsbMarkDate datetime NULL,
    tsbMarkUnitNo varchar(10) NULL,
    tsbMarkUserNo nvarchar(20) NULL,
    tsbWorkUnitNo varchar(10) NULL,
    tsbWorkUserNo nvarchar(20) NULL,
    tsbMoney money NULL,
    tsbMemo nvarchar(250) NULL,
    tsbSubMemo nvarchar(250) NULL,
    tsbCreateDTime datetime NULL,
    tsbCreateUser nvarchar(20) NULL,
    tsbModifyDTime datetime NULL,
    tsbModifyUser nvarchar(20) NULL,
    tsbPassFlag char(1) NULL,
    tsbPassDTime datetime NULL,
    tsbPassUser nvarchar(20) NULL,
    tsbProdVisaKind char(1) NULL,
    isEtcPayment char(1) NULL,
    tsbGroupNo varchar(20) NULL,
    tsbEtcPayWordNum varchar(20) NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbDecideNo, tsbPayYear, tsbPayNo)
);

-- 核銷明細 (payment details)
CREATE TABLE tsbPayDtl (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbPayYear int NOT NULL,
    tsbPayNo int NOT NULL,
    tsbApplySeq int NOT NULL,
    tsbDecideSeq int NOT NULL,
    tsbPayeeNo varchar(20) NULL,
    tsbPayeeName nvarchar(100) NULL,
    tsbOutlayYear int NULL,
    tsbOutlayCode varchar(20) NULL,
    tsbBgtSourceCode varchar(10) NULL,
    tsbAccKind varchar(10) NULL,
    tsbBizCode varchar(20) NULL,
    tsbMoney money NULL,
    tsbEstimateMoney money NULL,
    tsbFee money NULL,
    tsbPreMoney money NULL,
    tsbCash money NULL,
    tsbMemo nvarchar(250) NULL,
    tsbFinalKind char(1) NULL,
    tsbFinalDate datetime NULL,
    FK_VisaNo int NULL,
    FK_DetailNo int NULL,
    tsbPlanCode varchar(20) NULL,
    tsbExchNo varchar(20) NULL,
    tsbExchMakeDate datetime NULL,
    tsbExchPassDate datetime NULL,
    tsbBgtDepCode varchar(10) NULL,
    tsbtemp varchar(50) NULL,
    tsbPayNoMapping int NULL,
    tsbGroupNo varchar(20) NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbDecideNo, tsbPayYear, tsbPayNo, tsbApplySeq, tsbDecideSeq)
);

-- 核銷沖抵 (offsets of a payment detail against an estimate or a prepayment; 0 = none)
CREATE TABLE tsbPayOffset (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbPayYear int NOT NULL,
    tsbPayNo int NOT NULL,
    tsbApplySeq int NOT NULL,
    tsbDecideSeq int NOT NULL,
    tsbEstimateNo int NOT NULL,
    tsbPrePayYear int NOT NULL,
    tsbPrePayNo int NOT NULL,
    tsbPayeeNo varchar(20) NULL,
    tsbPayeeName nvarchar(100) NULL,
    tsbPlanCode varchar(20) NULL,
    tsbOutlayYear int NULL,
    tsbOutlayCode varchar(20) NULL,
    tsbBgtSourceCode varchar(10) NULL,
    tsbAccKind varchar(10) NULL,
    tsbBizCode varchar(20) NULL,
    tsbEstimateMoney money NULL,
    tsbPreMoney money NULL,
    tsbApplyNoEst int NULL,
    tsbDecideNoEst int NULL,
    tsbApplySeqEst int NULL,
    tsbDecideSeqEst int NULL,
    tsbApplyNoPre int NULL,
    tsbDecideNoPre int NULL,
    tsbApplySeqPre int NULL,
    tsbDecideSeqPre int NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbDecideNo, tsbPayYear, tsbPayNo, tsbApplySeq, tsbDecideSeq, tsbEstimateNo, tsbPrePayYear, tsbPrePayNo)
);

-- 預撥 (prepayments)
CREATE TABLE tsbPrePay (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbPrePayYear int NOT NULL,
    tsbPrePayNo int NOT NULL,
    tsbMarkDate datetime NULL,
    tsbMarkUnitNo varchar(10) NULL,
    tsbMarkUserNo nvarchar(20) NULL,
    tsbWorkUnitNo varchar(10) NULL,
    tsbWorkUserNo nvarchar(20) NULL,
    tsbMoney money NULL,
    tsbMemo nvarchar(250) NULL,
    tsbSubMemo nvarchar(250) NULL,
    tsbCreateDTime datetime NULL,
    tsbCreateUser nvarchar(20) NULL,
    tsbModifyDTime datetime NULL,
    tsbModifyUser nvarchar(20) NULL,
    tsbPassFlag char(1) NULL,
    tsbPassDTime datetime NULL,
    tsbPassUser nvarchar(20) NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear, tsbPrePayNo)
);

-- 預撥明細 (prepayment details)
CREATE TABLE tsbPrePayDtl (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbPrePayYear int NOT NULL,
    tsbPrePayNo int NOT NULL,
    tsbApplySeq int NOT NULL,
    tsbDecideSeq int NOT NULL,
    tsbPayeeNo varchar(20) NULL,
    tsbPayeeName nvarchar(100) NULL,
    tsbOutlayYear int NULL,
    tsbOutlayCode varchar(20) NULL,
    tsbBgtSourceCode varchar(10) NULL,
    tsbAccKind varchar(10) NULL,
    tsbBizCode varchar(20) NULL,
    tsbMoney money NULL,
    tsbMemo nvarchar(250) NULL,
    tsbPlanCode varchar(20) NULL,
    tsbExchNo varchar(20) NULL,
    tsbExchMakeDate datetime NULL,
    tsbExchPassDate datetime NULL,
    tsbPayNoMapping int NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear, tsbPrePayNo, tsbApplySeq, tsbDecideSeq)
);

-- 繳回 (returns; tsbPayYear = 0 AND tsbPayNo = 0 for a return against a prepayment)
CREATE TABLE tsbReceipt (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbApplySeq int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbDecideSeq int NOT NULL,
    tsbPrePayYear int NOT NULL,
    tsbPrePayNo int NOT NULL,
    tsbPayYear int NOT NULL,
    tsbPayNo int NOT NULL,
    tsbReceiveSeq int NOT NULL,
    tsbReceiveMoney money NULL,
    tsbReceiveDate datetime NULL,
    tsbCreateDTime datetime NULL,
    tsbCreateUser nvarchar(20) NULL,
    tsbModifyDTime datetime NULL,
    tsbModifyUser nvarchar(20) NULL,
    FK_VisaNo int NOT NULL DEFAULT 0,
    FK_DetailNo int NOT NULL DEFAULT 0,
    tsbExchNo varchar(20) NULL,
    tsbExchMakeDate datetime NULL,
    tsbExchPassDate datetime NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo, tsbReceiveSeq)
);

-- 估列 (estimates)
CREATE TABLE tsbEstimate (
    tsbYear int NOT NULL,
    tsbEstimateNo int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbApplySeq int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbDecideSeq int NOT NULL,
    tsbBgtKind varchar(10) NULL,
    tsbBgtYear int NULL,
    tsbBgtMonth int NULL,
    tsbPayeeNo varchar(20) NULL,
    tsbPayeeName nvarchar(100) NULL,
    tsbPlanCode varchar(20) NULL,
    tsbOutlayYear int NULL,
    tsbOutlayCode varchar(20) NULL,
    tsbBgtSourceCode varchar(10) NULL,
    tsbAccKind varchar(10) NULL,
    tsbBizCode varchar(20) NULL,
    tsbEstimateMoney money NULL,
    tsbEstimateUnPay money NULL,
    tsbPreMoney money NULL,
    tsbPassFlag char(1) NULL,
    tsbPassDTime datetime NULL,
    tsbPassUser nvarchar(20) NULL,
    tsbEstimateDate datetime NULL,
    tsbCreateDTime datetime NULL,
    tsbCreateUser nvarchar(20) NULL,
    tsbModifyDTime datetime NULL,
    tsbModifyUser nvarchar(20) NULL,
    tsbEstimateType varchar(10) NULL,
    FK_VisaNo int NULL,
    FK_DetailNo int NULL,
    tsbApplyKeys varchar(100) NULL,
    tsbDecideKeys varchar(100) NULL,
    tsbPrePayKeys varchar(100) NULL,
    PRIMARY KEY (tsbYear, tsbEstimateNo, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq)
);

-- 估列沖抵繳回 (estimate refunds)
CREATE TABLE tsbEstimateOverAgainst (
    tsbYear int NOT NULL,
    tsbEstimateNo int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbApplySeq int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbDecideSeq int NOT NULL,
    tsbEstimateType varchar(10) NULL,
    tsbBgtYear int NULL,
    tsbBgtMonth int NULL,
    tsbPayeeNo varchar(20) NULL,
    tsbPayeeName nvarchar(100) NULL,
    tsbPlanCode varchar(20) NULL,
    tsbOutlayYear int NULL,
    tsbOutlayCode varchar(20) NULL,
    tsbBgtSourceCode varchar(10) NULL,
    tsbAccKind varchar(10) NULL,
    tsbBizCode varchar(20) NULL,
    tsbBgtDepCode varchar(10) NULL,
    tsbEstiOverAgainstMoney money NULL,
    tsbEstiOverAgainstDate datetime NULL,
    tsbPassFlag char(1) NULL,
    tsbPassDTime datetime NULL,
    tsbPassUser nvarchar(20) NULL,
    tsbCreateDTime datetime NULL,
    tsbCreateUser nvarchar(20) NULL,
    tsbModifyDTime datetime NULL,
    tsbModifyUser nvarchar(20) NULL,
    PK_Year int NULL,
    F_ExchNo varchar(20) NULL,
    PK_MainNo varchar(20) NULL,
    PK_DetailNo int NULL,
    tran_F_MarkCode varchar(20) NULL,
    tran_F_MarkDate datetime NULL,
    tran_F_PassCode varchar(20) NULL,
    tran_F_PassDate datetime NULL,
    PRIMARY KEY (tsbYear, tsbEstimateNo, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq)
);

-- 估列匯入 (imported estimates)
CREATE TABLE tsbMHWEstImport (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbApplySeq int NOT NULL,
    tsbDecideSeq int NOT NULL,
    tsbEstimateMoney money NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbDecideNo, tsbApplySeq, tsbDecideSeq)
);

-- 結轉 (carry-over of an application item to a new key); columns in this order, the carry-over
-- batches copy rows by position
CREATE TABLE tsbTransfer (
    tsbNewYear smallint NOT NULL,
    tsbNewApplyNo int NOT NULL,
    tsbNewApplySeq int NOT NULL,
    tsbNewDecideNo int NOT NULL,
    tsbNewDecideSeq smallint NOT NULL,
    tsbNewApplyWordNum varchar(10) NULL,
    tsbKind varchar(1) NULL,
    tsbOldYear smallint NOT NULL,
    tsbOldApplyNo int NOT NULL,
    tsbOldApplySeq int NOT NULL,
    tsbOldDecideNo int NOT NULL,
    tsbOldDecideSeq smallint NOT NULL,
    tsbOldApplyWordNum varchar(10) NULL,
    tsbNewBgtNo int NULL,
    PRIMARY KEY (tsbNewYear, tsbNewApplyNo, tsbNewApplySeq, tsbNewDecideNo, tsbNewDecideSeq, tsbOldYear, tsbOldApplyNo, tsbOldApplySeq, tsbOldDecideNo, tsbOldDecideSeq)
);

-- 實地訪查 (inspections)
CREATE TABLE tsbInspect (
    tsbYear int NOT NULL,
    tsbApplyNo int NOT NULL,
    tsbApplySeq int NOT NULL,
    tsbDecideNo int NOT NULL,
    tsbDecideSeq int NOT NULL,
    tsbAuditFlag int NULL,
    PRIMARY KEY (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq)
);

-- 會計 動支 (accounting payment headers, one per tsbPayNoMapping)
CREATE TABLE actPay (
    acmYear int NOT NULL,
    acmNo int NOT NULL,
    acmNo1 int NOT NULL,
    acpPayYear int NOT NULL,
    acpPayNo int NOT NULL,
    acpPassFlag char(1) NULL,
    acpPassDate datetime NULL,
    acpPassUser nvarchar(20) NULL,
    acpUnitPassFlag char(1) NULL,
    acpUnitPassDate datetime NULL,
    acpUnitPassDTime datetime NULL,
    acpUnitPassUser nvarchar(20) NULL,
    PRIMARY KEY (acmYear, acmNo, acmNo1, acpPayYear, acpPayNo)
);

-- 會計 動支傳票明細 (accounting payment vouchers)
CREATE TABLE actPayVisa (
    acmYear int NOT NULL,
    acmNo int NOT NULL,
    acmNo1 int NOT NULL,
    acpPayYear int NOT NULL,
    acpPayNo int NOT NULL,
    acvNo int NOT NULL,
    acvNo1 int NOT NULL,
    acmNo2 int NOT NULL,
    acvNo2 int NOT NULL,
    acvSubNo int NOT NULL,
    acvAdjustMoney money NULL,
    acvExchNo varchar(20) NULL,
    PRIMARY KEY (acmYear, acmNo, acmNo1, acpPayYear, acpPayNo, acvNo, acvNo1, acmNo2, acvNo2, acvSubNo)
);

-- 會計 繳庫傳票明細 (accounting prepayment-return vouchers)
CREATE TABLE actPayVisa1 (
    acmYear int NOT NULL,
    acmNo int NOT NULL,
    acmNo1 int NOT NULL,
    acpPayYear int NOT NULL,
    acpPayNo int NOT NULL,
    acvNo int NOT NULL,
    acvNo1 int NOT NULL,
    acmNo2 int NOT NULL,
    acvNo2 int NOT NULL,
    acvSubNo int NOT NULL,
    acpPayNo1 int NOT NULL,
    acvSubNo1 int NOT NULL,
    FK_VisaNo int NULL,
    FK_DetailNo int NULL,
    acvExchNo varchar(20) NULL,
    acvExchMakeDate datetime NULL,
    acvExchPassDate datetime NULL,
    PRIMARY KEY (acmYear, acmNo, acmNo1, acpPayYear, acpPayNo, acvNo, acvNo1, acmNo2, acvNo2, acvSubNo, acpPayNo1, acvSubNo1)
);

-- 系統號 (yearly number counter, ToolsFun.MsDbFun.GetDbTableYearInc)
CREATE TABLE actWay (
    acwYear int NOT NULL,
    acwNo int NOT NULL,
    PRIMARY KEY (acwYear)
);

-- Code tables (codCodeVer is the ROC year the code list belongs to)
CREATE TABLE codPlanCode (
    codCodeVer int NOT NULL,
    plnPlanCode varchar(20) NOT NULL,
    plnPlanName nvarchar(100) NULL,
    plnLevel int NULL,
    plnLevelEnd int NULL,
    PRIMARY KEY (codCodeVer, plnPlanCode)
);

CREATE TABLE codOutlayCode (
    codCodeVer int NOT NULL,
    oulOutlayCode varchar(20) NOT NULL,
    oulOutlayName nvarchar(100) NULL,
    oulLevel int NULL,
    PRIMARY KEY (codCodeVer, oulOutlayCode)
);

CREATE TABLE codDepartName (
    dptCode varchar(10) NOT NULL PRIMARY KEY,
    dptName nvarchar(50) NULL
);

CREATE TABLE codBgtOrigin (
    orgCode varchar(10) NOT NULL PRIMARY KEY,
    orgName nvarchar(50) NULL
);

CREATE TABLE codAccKindName (
    accKind varchar(10) NOT NULL PRIMARY KEY,
    accKindName nvarchar(50) NULL
);

CREATE TABLE codBizName (
    codCodeVer int NOT NULL,
    BizCode varchar(20) NOT NULL,
    BizName nvarchar(100) NULL,
    PRIMARY KEY (codCodeVer, BizCode)
);
