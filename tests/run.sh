#!/usr/bin/env bash
# Runs Program.exe as a user does, in a scratch folder that holds the NX stand-ins.
bin=$(cd "$(dirname "$0")/../bin/Debug/net48" && pwd)
cd "$(mktemp -d)" && cp "$bin"/NXOpen*.dll .
passed=0 failed=0
run() { out=$(mono "$bin/Program.exe" "$@" 2>&1); code=$?; }
ok() {
  if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; echo "$out"; fi
}

printf '  using NXOpen;\r\n\r\n   public class Journal\n{\n  public static Session Run() { return Session.GetSession(); }\n}\n' > j.cs
run -f j.cs -o j.dll
ok compile '[ -z "$out" ] && grep -q Journal j.dll'

forms='using System.Windows.Forms;\r\rpublic class Window { public static Form Make() { return new Form(); } }\r'
printf "  #Include System.Windows.Forms.dll\r$forms" > w.cs && printf "$forms" > n.cs
run -f n.cs -o n.dll; without=$out
run -f w.cs -o w.dll
ok include '[ -z "$out" ] && grep -q Window w.dll && grep -q "^Compiler Error" <<<"$without"'

echo nx-sign-marker > Resources.resources
run -f j.cs -o r.dll -r
ok resource 'grep -q nx-sign-marker r.dll && grep -q Resources.resources r.dll && ! grep -q nx-sign-marker j.dll'

printf 'public class Broken\n{ int x = ; }\n' > e.cs
run -f e.cs -o e.dll
ok error '[ "$(head -1 <<<"$out")" = "Compiler Error" ] && grep -qE "^\[CS[0-9]{4}\] <2:[0-9]+> " <<<"$out"'
printf 'public class Warn\n{ static void F() { int unused; } }\n' > v.cs
run -f v.cs -o v.dll
ok warning '[ -z "$out" ] && grep -q Warn v.dll'

run -f none.cs -o x.dll
ok missing '[ "$out" = "Source File not found: none.cs" ]'

while IFS='|' read -r args error; do
  run $args
  ok "usage $args" '[ $code = 1 ] && grep -q "Required. OutputFile" <<<"$out" && grep -qF -- "$error" <<<"$out"'
done <<'CASES'
-f j.cs|-o/--outputfile is missing.
-f j.cs -o x.dll -x|Unknown option: -x
CASES

echo "$passed passed, $failed failed"
[ $failed = 0 ]
