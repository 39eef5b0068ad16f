; Recorded answers of the product's InstallShield maintenance dialogs for a silent uninstall
; (setup /s /f1"Uninstall.iss"): "Remove" (303), confirm removal, then finish.
[InstallShield Silent]
Version=v7.00
File=Response File
[File Transfer]
OverwrittenReadOnly=NoToAll
[DlgOrder]
Dlg0=SdWelcomeMaint-0
Count=3
Dlg1=MessageBox-0
Dlg2=SdFinish-0
[SdWelcomeMaint-0]
Result=303
[MessageBox-0]
Result=6
[SdFinish-0]
Result=1
bOpt1=0
bOpt2=0
