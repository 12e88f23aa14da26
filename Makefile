# Builds the three parts into build/ and the stand-ins for Windows into build/stubs/, then runs the tests.
STUBS = build/stubs

all: $(STUBS)/winspool.drv $(STUBS)/rundll32.exe $(STUBS)/setupapi.dll
	dotnet build BolPrinterInstaller.slnx

# Windows finds a DLL whatever the case of its name: Win32.cs imports both winspool.drv and winspool.Drv.
$(STUBS)/winspool.drv: stubs/winspool.c stubs/winspool.h
	mkdir -p $(STUBS)
	gcc -Wall -shared -fPIC -o $@ $<
	ln -sf winspool.drv $(STUBS)/winspool.Drv

$(STUBS)/rundll32.exe: stubs/rundll32.c stubs/winspool.h $(STUBS)/winspool.drv
	gcc -Wall -o $@ $< -L$(STUBS) -l:winspool.drv -Wl,-rpath,'$$ORIGIN'

$(STUBS)/setupapi.dll: stubs/setupapi.c
	mkdir -p $(STUBS)
	gcc -Wall -shared -fPIC -o $@ $<

test: all
	stubs/run dotnet test BolPrinterInstaller.slnx --no-build

.PHONY: all test
