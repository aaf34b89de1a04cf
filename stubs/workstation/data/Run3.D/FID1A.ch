179ActualBarcode=BC-1003
InstrumentName=GC 7890
MethodFile=/chem32/methods/DEF.M
Operator=Carla
SampleName=Sample 3
DateTime=2026-11-20 09:30:00
Vial=12
